/*
 * A skill that attaches itself to its owner, drops bombs on up to five randomly ordered bomb tiles
 * of the map, runs every beam pivot, and destroys itself when a pivot finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniLinq;
using App.Extensions;
using App.Model.Data;
using App.UI;
using App.UI.Battle;
using App.Observal;

namespace App.Model.Object.Skills{
	/// <summary>
  /// ビーム
	/// </summary>
  public class Beam : AbstractSkill{
    [SerializeField] BeamPivot[] beamPivots;
    GameObject bomb;
    
    protected override void AfterAwake(){
      gameObject.GetComponentsInChildren<BeamFragment>()
        .ToList().ForEach( (BeamFragment fragment) => {
          // Every BeamFragment child damages the player it reports by DamageValue and ignores the
          // resulting stamina.
          fragment.AddDamageListener((Player p) => {
            var playerStaminaController = p.gameObject.GetComponent<PlayerStaminaController>();
            playerStaminaController.Damage(DamageValue, (hp) => {});
        });
      });
      bomb = Resources.Load<GameObject>(@"Prefabs/Skills/Bomb");

    }

    public override void Execute(Vector3 targetPosition){
      gameObject.transform.position = Vector3.zero;
      // With worldPositionStays false the zero position becomes the owner's local origin, so the
      // beam sits on the owner.
      gameObject.transform.SetParent(owner.transform,false);

      var map = GameObject.FindGameObjectWithTag("TiledMap")
                  .GetComponent<TiledMapCreator>();

      // The tiles are reordered by Shuffle and cut to five; a map with fewer bomb tiles gets one
      // bomb per tile.
      var bombTiles = map.BombTiles.ToArray()
                         .Shuffle().ToList().Take(5);

      foreach(TiledMap.TiledData data in bombTiles ){
        var bombObject = UnityEngine.Object.Instantiate(bomb);      
        // Tile Y is negated, and the position is kept as local when the bomb is parented to the
        // map, so it lands in map space.
        bombObject.transform.localPosition = new Vector3(data.X, - data.Y);
        bombObject.transform.SetParent(map.gameObject.transform, false);
        var mine = bombObject.GetComponent<Mine>();
        mine.Execute(data);
      }

      beamPivots.ToList().ForEach((BeamPivot beamPivot) => beamPivot.Execute(() => {
        // Whichever pivot reports completion first destroys the beam together with its children.
        Destroy(gameObject);
      }));
    }
	} //Beam
 } //App
