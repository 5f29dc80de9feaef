/*
 * Builds a battle map from a Tiled TMX asset and tracks the enemies on it. Awake reads the stage
 * id passed through SceneConector, picks one of that id's stages and loads its map text. Start
 * parses the map and renders each layer into its own square texture on a quad, except BombArea,
 * whose non-empty tiles are only collected. Object groups then become enemies, the player,
 * colliders, traps, foreground sprites and BGM triggers, and the enemies are counted into the
 * MonsterCounter. Enemy-death notices shrink the enemy list, and either an empty list or a
 * last-boss death broadcasts BattleClear with the chosen stage.
 */
using UnityEngine;
using App.Model;
using App.Model.Data;
using System.Collections.Generic;
using System.Linq;
using App.Observal;
using App.Model.Object;
using App.Model.Database.Entities;
using App.Model.Database.Tables;
using App.Extensions;

namespace App.UI.Battle
{
	public class TiledMapCreator : MonoBehaviour
	{
		[SerializeField]
		private MonsterCounter monsterConter;

		/// <summary>
		/// Decides how SetUpObjects builds each map object: ETC and Trap are instantiated from a
		/// prefab path, while the other types are built as bare GameObjects.
		/// </summary>
		private enum ObjectType
		{
			Collistion,
			Trap,
			Foreground,
			BGMChanger,
			ETC
		}
		/// <summary>
		/// デバッグ用の値兼任
		/// </summary>
		[SerializeField]
		private int currentStageId = 1;
		/// <summary>
		/// Holds the serialized default when no scene args arrive; otherwise Awake overwrites it
		/// from the DungeonStep argument.
		/// </summary>
		public int CurrentStageId
		{
			get {
				return this.currentStageId;
			}
		}
		/// <summary>
		/// マップ情報。<see cref="Model.Data.TiledMap"/>
		/// </summary>
		/// <description>
		/// 参照用
		/// </description>
		private TiledMap tiledMap;
		public TiledMap MapInfo
		{
			get
			{
				return this.tiledMap;
			}
		}

		// タイルセット情報
		private TiledMap.TileSet currentTileSet;
		// タイルセットのスプライト
		private List<Sprite> tileSprites;

		// 現在のステージの情報
		private Stage currentStage;

		//マップの情報
		private TextAsset tmxTextAsset;

		//敵が居る残数
		private List<GameObject> enemies;

		//爆破時に、爆破エリアの情報
		private List<TiledMap.TiledData> bombTiles;
		/// <summary>
		/// Holds the BombArea tiles whose GID is above zero, gathered in CreateTiledMap; this layer
		/// is never rendered.
		/// </summary>
		public List<TiledMap.TiledData> BombTiles
		{
			get
			{
				return this.bombTiles;
			}
		}

		//テクスチャを作る際に切り取る為の、マップのサイズ
		private int textureLength;

		// Use this for initialization
		void Awake ()
		{
			enemies = new List<GameObject>();
			bombTiles = new List<TiledMap.TiledData>();

			var args = SceneConector.Instance
				.PullArgs();
			// When the args are null, the serialized stage id is kept and only an error is logged.
			if (args == null)
			{
				Debug.LogError("stage id is blank...default set!!");
			}
			else
			{
				// int.Parse throws if the DungeonStep value is not an integer string.
				this.currentStageId = int.Parse(args[SceneConector.Args.DungeonStep].ToString());
			}

			//確率に応じてステージを選択し、マップ情報とモンスターリストを生成する		
			var stages = new Stages();
			var stageList = stages.FindListByStageId(this.currentStageId);
			// Several stages can share one id, so the map and monster pool can differ between
			// visits to the same step.
			currentStage = stageList.ToArray().Shuffle().First();
		
			// The asset is loaded here but parsed in Start, so currentStage is already set when
			// other components read this object.
			tmxTextAsset = Resources.Load<TextAsset>(currentStage.MapPath);

			NotificationCenter.GetInstance()
				.AddObserver(this.OnReceiveNotification);
		}
		// Use this for initialization
		void Start ()
		{
			//テキストからxmlデータに変換
			tiledMap = XMLParser.LoadFromXml<TiledMap>(tmxTextAsset);
			CreateTiledMap();
		}
		void OnDestroy()
		{
			NotificationCenter.GetInstance()
				.RemoveObserver(this.OnReceiveNotification);
		}

		//マップの生成
		private void CreateTiledMap()
		{
			// Only the first tileset is used, here and in RectMapTexture.
			currentTileSet = tiledMap.TileSets[0];

			//今回の使用分にマップチップを切り分けておく
			tileSprites = Resources.LoadAll<Sprite> ("Maps/maptip").ToList();

			//読み込んだマップ情報から生成
			foreach (var layer in tiledMap.Layers) {
				// The BombArea layer is kept as data only and never drawn; every other layer gets
				// its own textured quad.
				if (layer.Name.Equals("BombArea"))
				{
					List<TiledMap.TiledData> tiles = tiledMap.GetLayerData(layer);
					foreach (var tiledData in tiles)
					{
						if (tiledData.GID > 0)
						{
							bombTiles.Add (tiledData);
						}
					}

				}
				else
				{
					TiledLayer (layer);
				}
			}

			// Objects are built after all layers are rendered, so the enemy list is complete
			// before its count goes to the counter; a map with no object groups sets the total to
			// zero.
			SetUpObjects();

			//残数をセットする
			this.monsterConter.SetTotalNum(this.enemies.Count);
		}

		/**
		 *タイルマップの1レイヤー分のGameObjectを作成
		 */
		private GameObject CreateLayerObject(TiledMap.Layer layer)
		{
			// レイヤー単位のGameObjectを作成
			GameObject layerObj = new GameObject (layer.Name);
			layerObj.isStatic = true;
			// タイルマップの子に配置
			layerObj.transform.SetParent(this.gameObject.transform, false);

			// 大扠で表示面積まで拡大する
			// Zがカメラ距離となったので、X,Y軸が大きいほうで拡大縮小する
			int maxTiles = Mathf.Max(layer.Width, layer.Height);

			// The unit quad is scaled to the larger side in tiles, so one world unit equals one
			// tile and the layer is always square; a 20 by 12 layer gets scale 20.
			layerObj.transform.localScale = new Vector3 (maxTiles, maxTiles, 1);
			// 全体を丁度よい位置に移動する
			float offsetXY = maxTiles / 2f;
			// Centring at (max/2, -max/2) puts the quad's top-left corner at the origin, so tile
			// (x, y) spans x..x+1 and -y-1..-y in world space.
			layerObj.transform.position = new Vector3(offsetXY, -offsetXY);

			// テクスチャ描画用のメッシュをアタッチ
			MeshFilter meshFilter = layerObj.AddComponent<MeshFilter> ();
			MeshRenderer meshRenderer = layerObj.AddComponent<MeshRenderer> ();

			Mesh mesh = new Mesh ();
			mesh.name = layer.Name + "Mesh";
			//NOTE なんか一個ずれてる
			Vector3[] vertices = {
				new Vector3(0.5f, 0.5f, 0),
				new Vector3(-0.5f, -0.5f, 0),
				new Vector3(-0.5f,  0.5f, 0),
				new Vector3(0.5f, -0.5f, 0)
	 		};

			// The two triangles cover the four corners, and each UV matches its vertex corner, so
			// the texture maps without flipping.
			int[] triangles = {
				0, 1, 2,
				3, 1, 0
			};

			Vector2[] uv = {
				new Vector2(1, 1),
				new Vector2(0, 0),
				new Vector2(0, 1),
				new Vector2(1, 0)
			};

			 mesh.vertices = vertices;
			 mesh.triangles = triangles;
			 mesh.uv = uv;
			 mesh.RecalculateNormals();

			meshFilter.sharedMesh = mesh;
			// Each layer gets a new material, so assigning mainTexture later affects only that
			// layer.
			Material mat = new Material(Shader.Find("Sprites/Default"));
			meshRenderer.material = mat;
			return layerObj;
		}

		/// <summary>
		/// タイルマップを
		/// </summary>
		public void TiledLayer(TiledMap.Layer layer) {
			// タイルマップの1レイヤー分のGameObjectを作成
			var layerObj = CreateLayerObject(layer);
			layerObj.tag = layer.Name;

			// The texture side is the larger pixel dimension: a 20 by 12 map with 32-px tiles
			// gives 640, and ClampOutsideMap clears the unused rows.
			textureLength = Mathf.Max(tiledMap.TileWidth * tiledMap.Width, tiledMap.TileHeight * tiledMap.Height);

			// タイルマップ用のテクスチャを生成する
			Texture2D tex = new Texture2D (textureLength, textureLength, TextureFormat.ARGB32, false);
			tex.name = "Texture" + layer.Name;
			tex.wrapMode = TextureWrapMode.Clamp;
			//タイルマップの生成
			TiledSprite (layer, tex);
			//マップ外の範囲をクリアにする
			ClampOutsideMap (layer, layerObj, tex);

	 		// テクスチャをApply
			tex.Apply ();

			// マップデータは全体をカバーする形で作成しているので、境界を再計算しておく
			layerObj.GetComponent<MeshFilter>().sharedMesh.RecalculateBounds();

			// シェーダ、レイヤー名、座標を再設定
			var meshRenderer = layerObj.GetComponent<MeshRenderer>();
			meshRenderer.sharedMaterial.mainTexture = tex;

			// The Tiled layer name also serves as tag and sorting layer, so it must be defined as
			// both in the project.
			meshRenderer.sortingLayerName = layer.Name;
		}

		/// <summary>
		/// タイルマップを生成
		/// </summary>
		/// <param name="layer"></param>
		/// <param name="texture"></param>
		private void TiledSprite(TiledMap.Layer layer, Texture2D texture)
		{
			List<TiledMap.TiledData> tiledDatas = tiledMap.GetLayerData(layer);

			foreach(var data in tiledDatas)
			{
				// Empty cells (GID 0) are filled with transparent pixels.
				if (data.GID == 0)
				{
					//GIDが無い場合は初期化して処理を飛ばす
					SetClearTile(texture, data.X, data.Y);
					continue;
				}

				//それぞれの座標、縦幅、横幅を取得
				Sprite sprite = tileSprites[data.GID - 1];
				var spriteRect = RectMapTexture(data.GID - 1);

				// Texture rows count from the bottom, so row y is written at textureLength - (y+1)
				// * tileHeight; with 32-px tiles and length 640, row 0 starts at pixel 608.
				Color[] pixels = sprite.texture.GetPixels(
					(int)spriteRect.x, (int)spriteRect.y, 
					(int)spriteRect.width, (int)spriteRect.height);

				// テクスチャ内にCopy
				texture.SetPixels (data.X * tiledMap.TileWidth,
				                 ((textureLength - (data.Y * tiledMap.TileHeight)) - tiledMap.TileHeight),
				                 tiledMap.TileWidth,
				                 tiledMap.TileHeight,
				                 pixels);
			}
		}

		//マップ外の範囲を透明にしてクランプさせます
		private void ClampOutsideMap(TiledMap.Layer layer, GameObject layerObject, Texture2D texture)
		{
			// The scale equals the square's size in tiles, so these loops walk the tile grid. They
			// clear columns at or beyond the layer width, then rows at or beyond its height; for
			// 20 by 12, only rows 12 to 19 are cleared.
			for (int ix = 0; ix < layerObject.transform.localScale.x; ix++)
			{
				// マップ外の範囲を透明に設定
				if (ix < layer.Width)
				{
					continue;
				}

				for (int iy = 0; iy < layerObject.transform.localScale.y; iy++)
				{
					SetClearTile(texture, ix, iy);
				}
			} 

			for (int iy = 0; iy < layerObject.transform.localScale.y; iy++)
			{
				// マップ外の範囲を透明に設定
				if (iy < layer.Height)
				{
					continue;
				}

				for (int ix = 0; ix < layerObject.transform.localScale.x; ix++)
				{
					SetClearTile(texture, ix, iy);
				}
			}
		}

		private void SetUpObjects()
		{
			// With no object groups, no Objects root is created and no enemies are registered.
			if (tiledMap.ObjectGroups == null || tiledMap.ObjectGroups.Count == 0)
			{
				Debug.Log("not find objects...");
				return;
			}

			//オブジェクトグループはアタッチしない
			var objectGroup = new GameObject("Objects");
			objectGroup.tag = "Objects";
			objectGroup.transform.position = Vector3.zero;

			foreach (var group in tiledMap.ObjectGroups)
			{
				foreach (var obj in group.Objects)
				{
					string resource = string.Empty;
					//NOTE 値の一時保持として使用する
					Monster monster = null;
					var type = ObjectType.ETC;

					// A MonsterID property picks a specific monster from the stage; otherwise a
					// random one is used. The monster is kept here until its Mob is set up.
					if (obj.Type.Equals("Enemy"))
					{
						var idProp = obj.Properties.Find("MonsterID");
						if (idProp != null)
						{
							//編集
							monster = currentStage
								.factoryMonster(int.Parse(idProp.Value));
						}
						else
						{
							monster = currentStage
								.randomOne();
						}
						resource = monster.ResourcePath;
					}
					else if (obj.Type.Equals("Player"))
					{
						resource = Player.ResourcePath;
					}
					else if (obj.Type.Equals("Collision"))
					{
						type = ObjectType.Collistion;
					}
					else if (obj.Type.Equals("Object"))
					{
						// Trap prefabs are located by the object's name under Prefabs/Objects.
						resource = "Prefabs/Objects/" + obj.Name;
						type = ObjectType.Trap;
					}
					else if (obj.Type.Equals("Foreground"))
					{
						type = ObjectType.Foreground;
					}
					else if (obj.Type.Equals("BgmChanger"))
					{
						type = ObjectType.BGMChanger;
					}
					else
					{
						Debug.LogError("unknown object type..." + obj.Type);
						continue;
					}

					GameObject mapObject = null;
					//タイル上に座標を合わせる
					//NOTE ロードとセットする場合も、XYはマップの左上基準（から始まってない気もする…）
					if (type == ObjectType.Collistion)
					{
						mapObject = new GameObject(obj.Name);
						mapObject.transform.position = convertObjectPositionToGameScene(obj.X, obj.Y, obj.Width, obj.Height);
						// Integer division drops partial tiles, so a 48-px box with 32-px tiles
						// gets scale 1.
						mapObject.transform.localScale = new Vector3(obj.Width / currentTileSet.TileWidth,
						                                              obj.Height / currentTileSet.TileHeight, 1);
					}
					else if (type == ObjectType.Foreground)
					{
						mapObject = new GameObject(obj.Name);
						mapObject.transform.position = convertObjectPositionToGameScene(obj.X, obj.Y, obj.Width, obj.Height);

						var spriteRenderer = mapObject.AddComponent<SpriteRenderer>();
						// For foreground objects, the name is parsed as an index into tileSprites,
						// used as is rather than minus one.
						spriteRenderer.sprite = this.tileSprites[int.Parse(obj.Name)];
					}
					else if (type == ObjectType.BGMChanger)
					{
						mapObject = new GameObject(obj.Name);
						mapObject.transform.position = convertObjectPositionToGameScene(obj.X, obj.Y, obj.Width, obj.Height);
						
						var collider = mapObject.AddComponent<BoxCollider2D>();
						collider.isTrigger = true;
						mapObject.AddComponent<BgmChanger>();
					}
					else
					{
						// Enemies, the player and traps come from prefabs, placed at the converted
						// position with this object's rotation.
						mapObject = Instantiate(Resources.Load(resource), 
						                         convertObjectPositionToGameScene(obj.X, obj.Y, obj.Width, obj.Height),
						                         this.gameObject.transform.rotation) as GameObject;
						if (type == ObjectType.Trap)
						{
							mapObject.transform.localScale = new Vector3(obj.Width / currentTileSet.TileWidth,
							                                              obj.Height / currentTileSet.TileHeight, 1);
						}
					}
					// With worldPositionStays false, the position becomes local under the Objects
					// root, which sits at the origin, so it is unchanged.
					mapObject.transform.SetParent(objectGroup.transform, false);

					//Sprite、コライダーのリサイズは行なわない
					//nameはmonsterListと連動しているので、編集しない
					var mob = mapObject.GetComponent<Mob>();
					// Any object carrying a Mob counts as an enemy and receives the monster chosen
					// above.
					if (mob != null)
					{
						//残り数をカウントする為に、リストに追加
						this.enemies.Add(mapObject);
						mob.Setup(monster);
					}
					if (type == ObjectType.Collistion)
					{
						mapObject.AddComponent<BoxCollider2D>();
					}

					// Objects without properties skip the Layer, Sort, Tag and Direction options.
					if (obj.Properties == null)
						continue;

					var prop = obj.Properties.Find("Layer");
					if (prop != null)
					{
						mapObject.layer = LayerMask.NameToLayer(prop.Value);
					}
					prop = obj.Properties.Find("Sort");
					if (prop != null)
					{
						var renderer = mapObject.GetComponent<SpriteRenderer>();
						renderer.sortingLayerName = prop.Value;
					}
					prop = obj.Properties.Find("Tag");
					if (prop != null)
					{
						mapObject.tag = prop.Value;
					}
					prop = obj.Properties.Find("Direction");
					if (prop != null)
					{
						var direction = Vector2.zero;
						// Unrecognised values leave the direction at zero.
						switch (prop.Value)
						{
							case "Up":
								direction = Vector2.up;
								break;
							case "Down":
								direction = Vector2.down;
								break;
							case "Left":
								direction = Vector2.left;
								break;
							case "Right":
								direction = Vector2.right;
								break;
							default:
								break;
						}
						// A non-mob object with a Direction is handled as the player.
						if (mob == null)
						{
							var player = mapObject.GetComponent<Player>();
							player.SetDirection(direction);
						}
						else
						{
							mob.SetDirection(direction);
						}


					}
				}
			}
		}

		private void SetClearTile(Texture2D texture, int x, int y)
		{
			//対象の座標をclearカラーで初期化している。
			Color[] clear = Enumerable.Repeat(Color.clear, tiledMap.TileWidth * tiledMap.TileHeight).ToArray();
			// This uses the same bottom-up row flip as TiledSprite, so tile (x, y) covers pixels
			// starting at x*tileWidth and textureLength - (y+1)*tileHeight.
			texture.SetPixels(x * tiledMap.TileWidth, textureLength - (y * tiledMap.TileHeight + tiledMap.TileHeight),
			                  tiledMap.TileWidth, tiledMap.TileHeight, clear);
		}
		//Notification.cs
		public void OnReceiveNotification(Notification notification)
		{
			if(notification.Key == Notification.Keys.EnemyDeth)
			{
				//敵が消滅したという知らせ
				//敵のオブジェクトをリストから取り除く
				this.enemies.Remove(notification.Sender as GameObject);
				if (this.enemies.Count == 0)
				{
					//敵の数が0になったら、バトル終了を呼びかける
					NotificationCenter.GetInstance().SendNotification(new Notification(Notification.Keys.BattleClear, null, this.currentStage));
				}
			}
			else if (notification.Key == Notification.Keys.LastBossDeth)
			{
				//バトル終了を呼びかける
				NotificationCenter.GetInstance().SendNotification(new Notification(Notification.Keys.BattleClear, null, this.currentStage));
			}
		}

		//ゲーム内のオブジェクトの位置にあわせる為に、tiledmap上の座標を変換する
		private Vector3 convertObjectPositionToGameScene(int x, int y, int width, int height)
		{
			//スプライトの比率を計算して分けてからx,yをposition座標に変換する
			// タイルサイズ
			int xIndex = x / currentTileSet.TileWidth;
			int yIndex = y / currentTileSet.TileHeight;

			// Pixels become whole tile indices, then the object is centred by half its size in
			// tiles: x=64, y=96, a 64×32 object and 32-px tiles give index (2, 3) and centre (3,
			// 3.5).
			return this.adjustPositionAnchorPoint(xIndex, yIndex, width, height);
		}

		//xとyで指定したTileの座標をゲーム内で見栄え的に正しい座標にする。
		//縁はcolliderの左下に、画像の中心部をRigidBodyの位置にする。そのために扠と高さを使って微調整する
		private Vector3 adjustPositionAnchorPoint(int x, int y, int width, int height)
		{
			//ゲーム上での調整
			//座標はobjectの左上からスタートしている
			var centerX = x + (((width / currentTileSet.TileWidth) * 0.5f));
			// The returned y is negated because Tiled's y grows downward and world y grows upward,
			// so the example becomes (3, -3.5, 0).
			var centerY = y + (((height / currentTileSet.TileHeight) * 0.5f));
			//座標の位置を返却する
			return new Vector3(centerX, -centerY, 0);
		}

		// マップ座標と配列の要素数を対応付けるのにどうしてもタイルセットの情報が必要なので、
		private Rect RectMapTexture(int index)
		{
			// The index runs row by row from the sheet's top-left, and y is flipped to bottom-up
			// pixels: 8 tiles per row, index 10, 32-px tiles and a 256-px sheet give rect (64,
			// 192, 32, 32).
			int masIndexW = index % tiledMap.TileSets[0].GetTileCountWidth();
			int masIndexH = index / tiledMap.TileSets[0].GetTileCountWidth();

			return new Rect(masIndexW * tiledMap.TileWidth, 
			                tiledMap.TileSets[0].SourceImage.Height - (masIndexH * tiledMap.TileHeight + tiledMap.TileHeight),
			                tiledMap.TileWidth, tiledMap.TileHeight);
		}
	}
}
