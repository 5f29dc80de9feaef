/*
 * A Tiled (TMX) map as XMLParser.LoadFromXml reads it with XmlSerializer: the map's size in tiles
 * and the tile size, its tile sets, its tile layers (data as CSV) and its object groups.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace App.Model.Data
{
	[XmlRoot("map")]
	public class TiledMap
	{
		[XmlAttribute("width")]
		public int Width;
		[XmlAttribute("height")]
		public int Height;
		[XmlAttribute("tilewidth")]
		public int TileWidth;
		[XmlAttribute("tileheight")]
		public int TileHeight;

		[XmlElement("tileset")]
		public List<TileSet> TileSets;
		[XmlElement("layer")]
		public List<Layer> Layers;
		[XmlElement("objectgroup")]
		public List<ObjectGroup> ObjectGroups;

		/// <summary>
		/// One cell of a layer: its column, row (from the top) and tile id, 0 for none.
		/// </summary>
		public class TiledData
		{
			public int X;
			public int Y;
			public int GID;
		}

		public class TileSet
		{
			[XmlAttribute("tilewidth")]
			public int TileWidth;
			[XmlAttribute("tileheight")]
			public int TileHeight;
			[XmlElement("image")]
			public Image SourceImage;

			/// <summary>
			/// How many tiles a row of the sheet holds.
			/// </summary>
			public int GetTileCountWidth()
			{
				return SourceImage.Width / TileWidth;
			}
		}

		public class Image
		{
			[XmlAttribute("source")]
			public string Source;
			[XmlAttribute("width")]
			public int Width;
			[XmlAttribute("height")]
			public int Height;
		}

		public class Layer
		{
			[XmlAttribute("name")]
			public string Name;
			[XmlAttribute("width")]
			public int Width;
			[XmlAttribute("height")]
			public int Height;
			[XmlElement("data")]
			public string Data;
		}

		public class ObjectGroup
		{
			[XmlAttribute("name")]
			public string Name;
			[XmlElement("object")]
			public List<TiledObject> Objects;
		}

		public class TiledObject
		{
			[XmlAttribute("name")]
			public string Name;
			[XmlAttribute("type")]
			public string Type;
			[XmlAttribute("x")]
			public int X;
			[XmlAttribute("y")]
			public int Y;
			[XmlAttribute("width")]
			public int Width;
			[XmlAttribute("height")]
			public int Height;
			[XmlElement("properties")]
			public PropertyList Properties;
		}

		public class PropertyList
		{
			[XmlElement("property")]
			public List<Property> Items;

			/// <summary>
			/// The property of that name, null when there is none.
			/// </summary>
			public Property Find(string name)
			{
				return Items.Find(p => p.Name == name);
			}
		}

		public class Property
		{
			[XmlAttribute("name")]
			public string Name;
			[XmlAttribute("value")]
			public string Value;
		}

		/// <summary>
		/// Every cell of the layer, row by row from the top left, read from its CSV data.
		/// </summary>
		public List<TiledData> GetLayerData(Layer layer)
		{
			var cells = layer.Data.Split(new[] {',', '\n', '\r', ' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
			var list = new List<TiledData>();
			for (int i = 0; i < cells.Length; i++)
			{
				list.Add(new TiledData { X = i % layer.Width, Y = i / layer.Width, GID = int.Parse(cells[i]) });
			}
			return list;
		}
	}
}
