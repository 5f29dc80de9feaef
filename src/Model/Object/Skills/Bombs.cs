/*
 * Scatters mines across the tiled map. Execute takes up to ten bomb tiles from the map's
 * TiledMapCreator after reordering them with Shuffle, spawns one Bomb prefab on each, and then
 * destroys the skill object. Only the first spawned mine gets Soundable set, so one explosion
 * sound plays for the whole volley.
 */
using App.Model;
using App.Model.Object;
using App.UI.Battle;
using App.Extensions;
using UnityEngine;
using System.Linq;
using static App.Model.Data.TiledMap;

namespace App.Model.Object.Skills
{
    public class Bombs : AbstractSkill
    {
        private GameObject bomb;
        private int BombCount = 10;

        protected override void AfterAwake ()
        {
            bomb = Resources.Load<GameObject>("Prefabs/Skills/Bomb");
        }

        public override void Execute (Vector3 targetPosition)
        {
            base.gameObject.transform.position = Vector3.zero;
            base.gameObject.transform.SetParent(this.owner.transform, false);
            
            var tiledmap = GameObject.FindGameObjectWithTag("TiledMap").GetComponent<TiledMapCreator>();
            var bombTiles = tiledmap.BombTiles;
            var randomedBombTiles = bombTiles.ToArray().Shuffle().ToList().Take(BombCount);
            int cnt = 0;
            foreach (var bombtile in randomedBombTiles)
            {
                GameObject damageFiled = UnityEngine.Object.Instantiate(bomb);
                // Tile Y is negated, so a tile at (3, 2) lands at local (3, -2); SetParent with
                // false keeps that value as a position local to the map.
                damageFiled.transform.localPosition = new Vector3(bombtile.X, -bombtile.Y);
                damageFiled.transform.SetParent(tiledmap.gameObject.transform, false);
                var mine = damageFiled.GetComponent<Mine>();
                mine.Execute(bombtile);
                mine.Soundable = (cnt == 0);
                ++cnt;
            }
            Destroy(this.gameObject);
        }
    }
}
