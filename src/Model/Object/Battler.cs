/*
 * Resolves contact fights between the player object this sits on and enemy-tagged objects. A
 * collision makes the Mob the target, which shows its stamina and fixes two damage ratios from the
 * player's extra points. Fight then spawns a contact effect, damages the player first and, only
 * while the player is walking, damages the mob. When the player's stamina runs out the component
 * disables itself, and a Reborn notification from the shared NotificationCenter turns it back on.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using App.Model.Data;
using App.Model.Database.Entities;
using App.Model.Database.Tables;
using App.Extensions;
using App.Observal;
using App.UI;

namespace App.Model.Object{
  /// <summary>
  /// バトラー
  /// </summary>
  public class Battler : MonoBehaviour{
    /// <summary>
    /// プレイヤー
    /// </summary>
    Player player;

    /// <summary>
    /// プレイヤースタミナ
    /// </summary>
    PlayerStaminaController playerStaminaController;

    /// <summary>
    /// ターゲットMob
    /// </summary>
		Mob target;

    /// <summary>
    /// 攻撃ダメージ比
    /// </summary>
    float attackRatio;

    /// <summary>
    /// 防御ダメージ比
    /// </summary>
    float defenseRatio;

    float playerAtkPoint;

    float playerDefPoint;

    UserDataManager userDataManager = UserDataManager.GetInstance();

    /// <summary>
    /// エフェクト接触
    /// </summary>
    GameObject effContact;

    /// <summary>
    /// バトラーを初期化する
    /// </summary>
		void Awake () {
			player = gameObject.GetComponent<Player>();
      playerStaminaController = gameObject.GetComponent<PlayerStaminaController>();

      target = null;
      effContact = Resources.Load("Prefabs/Effects/Contact") as GameObject;

      App.Observal.NotificationCenter.GetInstance().AddObserver( OnReceiveNotification );
		}

    void Start(){
      var userDataManager = UserDataManager.GetInstance();
      // Both totals add HPExtra to the attack or defence extra; they are read once here, so later
      // changes to the extras do not reach the ratios of this instance.
      playerAtkPoint =  userDataManager.HPExtra + userDataManager.AtkExtra;
      playerDefPoint =  userDataManager.HPExtra + userDataManager.DefExtra;
    }

    void Update () {
			
		}

    void OnDestroy(){
      App.Observal.NotificationCenter.GetInstance().RemoveObserver(OnReceiveNotification);
    }

    void OnCollisionEnter2D(Collision2D collision){
			if( "Enemy" == collision.gameObject.tag){
				SetTarget(collision.gameObject.GetComponent<Mob>());
        // Only the first contact point is used to place the effect.
        Fight(collision.contacts[0]);
			}
    }

		void OnCollisionExit2D(Collision2D collision){
			if( "Enemy" == collision.gameObject.tag){
				ReleaseTarget();
			}
		}

		/// <summary>
		/// 攻撃対象を設定する
		/// </summary>
		/// <param name="mob">Mob</param>
		public void SetTarget(Mob mob){
			ReleaseTarget();
			target = mob;
      target.DisplayStamina();
      
      // Example: playerAtkPoint 5 against DEF 10 gives 0.5, so the ratio becomes max(1 - 0.5, 0) +
      // 1 = 1.5; a total at or above DEF gives 1, so for non-negative points and positive DEF the
      // ratio stays between 1 and 2.
      attackRatio = playerAtkPoint / target.DEF;
      attackRatio = Mathf.Max(1.0f - attackRatio, 0.0f) + 1.0f;

      defenseRatio = playerDefPoint / target.ATK;
      defenseRatio = Mathf.Max(1.0f - defenseRatio, 0.0f) + 1.0f;
		}

		void ReleaseTarget(){
      if( target == null ){
        return;
      }

		}

		/// <summary>
		/// 攻撃する
		/// </summary>
    void Fight(ContactPoint2D point){

      // The effect lands at a random spot within 0.2 units of the contact point on each axis, at
      // the battler's own depth.
      Instantiate(effContact,
                  new Vector3((UnityEngine.Random.Range(point.point.x - 0.2f, point.point.x + 0.2f)),
                             (UnityEngine.Random.Range(point.point.y - 0.2f, point.point.y + 0.2f)),
                              gameObject.transform.position.z), 
                              gameObject.transform.rotation);

      SEManager.Instance.Play(Sound.SE.Contact);
      {
        // Standing still doubles the enemy's ATK. Example: ATK 8 while not walking gives 16, minus
        // DefTotal 6 leaves 10, divided by a defenseRatio of 1.5 gives about 6.7; the value is
        // held at 1 or more before that division.
        int walkingRatio = player.Walking ? 1 : 2;
        float damage = Mathf.Max(target.ATK * walkingRatio - userDataManager.DefTotal, 1.0f);
        playerStaminaController.Damage(damage / defenseRatio, (val) => {});
        // Checked before the counterattack, so a player who has just died deals no damage and this
        // component stays off until a Reborn notification.
        if( playerStaminaController.IsDeth ){
          this.enabled = false;
          return;
        }

        if( player.Walking ){
          damage = Mathf.Max(userDataManager.AtkTotal - target.DEF, 1.0f);
          target.Damage(damage * attackRatio, (val) => {});
        }
      }
		}

    void RebornedPlayer(){
      this.enabled = true;
    }

    #region NotificationObserver
    public void OnReceiveNotification(Notification notification){
      var key = notification.Key;
      switch(key){
        case Notification.Keys.Reborn:
          RebornedPlayer();
          break;
      }
    }
    #endregion
	}
}
