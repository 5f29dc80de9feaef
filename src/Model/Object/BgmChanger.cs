/*
 * Acts as a one-way gate: when the player leaves its trigger toward the upper side, it starts the
 * last boss BGM, turns into a solid collider, shows a map tile sprite and disables itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using App.Extensions;
using App.UI;
using App.Observal;

namespace App.Model.Object{
  /// <summary>
  /// BGMの切り替え
  /// </summary>
  public class BgmChanger : MonoBehaviour{
    public BgmChanger () {
		}

    void Awake () {
		}

		void Start () {
		
		}
		
		void Update () {
		}

    void OnDestroy(){
    }

	  void OnTriggerExit2D(Collider2D collision){
      Vector3 direction = gameObject.transform.localPosition - collision.gameObject.transform.localPosition;
      // direction points from the leaving object to this one in local coordinates, so a negative y
      // means the object left on the side above this gate.
      if( direction.normalized.y < 0 ){
        var player = collision.gameObject.GetComponent<Player>();
        if( player != null ){
          //BGMの再生
          BgmManager.Instance.Play(Sound.Bgm.LastBoss.FileName());

          //トリガーを無効化し、物理的な衝突を有効化する
          gameObject.GetComponent<Collider2D>().isTrigger = false;

          //スプライトレンダーを追加してタイルを表示する
          var render = gameObject.AddComponent<SpriteRenderer>();
          var sprites = Resources.LoadAll<Sprite>(@"Maps/maptip");
          // Uses the sprite at index 158 of the sheet loaded from Maps/maptip, so that sheet must
          // hold at least 159 sprites.
          render.sprite = sprites[158];
          render.sortingLayerName = "Foreground";

          //削除し忘れがないよう、動作を無効化する
          this.enabled = false;
        }
      }
	  }
  }
}
