/*
 * Represents the player character: it applies the equipped avatar's animator and sprite, sets body
 * velocity from Move, and mirrors walking state and direction into the animator. It reacts to
 * notifications from the shared NotificationCenter, freezing on battle clear or death, playing the
 * damage animation, thawing on rebirth, and on an enemy death adding kill counts, extra points
 * and, for bosses, an avatar the user does not yet have.
 */
using UnityEngine;
using App.UI;
using App.Extensions;
using App.Model.Database.Entities;
using App.Observal;
using App.Model.Data;

namespace App.Model.Object{
	/// <summary>
  /// プレイヤー
	/// </summary>
	public class Player : MonoBehaviour {

    #region Fields
    bool isDeth = false;
    bool walking = false;
		Rigidbody2D body2D;
		Animator walkAnim;
    SpriteRenderer spriteRender;

    #endregion

    #region Properties
    /// <summary>
    /// 移動ベクトル
    /// </summary>
    public Vector2 MoveDirection = Vector2.zero;
    /// <summary>
    /// 移動頻度
    /// </summary>
    public float Speed = 2f;
		/// <summary>
		/// 歩いているか？
		/// </summary>
    public bool Walking{
			get{ return walking;}
			set{
				walking = value;
        // Setting Walking to false also zeroes velocity, so stopping needs no separate Move call;
        // Battler reads this flag to decide whether the player strikes back and how hard it is
        // hit.
        walkAnim.SetBool ("IsWalking", value);
				if (!value) {
					body2D.velocity = Vector2.zero;
				}
			}
		}

    public static string ResourcePath{
      get{
        return "Prefabs/Actors/Player";
      }
    }
    #endregion

    #region Methods
    /// <summary>
    /// プレイヤーを初期化する
    /// </summary>
    void Awake(){
	    body2D = gameObject.GetComponent<Rigidbody2D> ();
			walkAnim = gameObject.GetComponent<Animator> ();
      spriteRender = gameObject.GetComponent<SpriteRenderer>();
      SetupAvatar();
      App.Observal.NotificationCenter.GetInstance().AddObserver(ReceiveNotification);
		}

    void Start(){
      // Tells the main camera, through SendMessage, to run its SetupPlayer method, so a camera
      // tagged MainCamera must exist when the player starts.
      Camera.main.SendMessage("SetupPlayer");
    }

		/// <summary>
		/// プレイヤーの状態を更新する
		/// </summary>
		void Update(){
      // A dead player keeps the walk animation off every frame and skips direction updates.
      if( isDeth ){
        walkAnim.SetBool ("IsWalking", false);
        return;
      }

			if (walking) {
				walkAnim.SetFloat ("DirectionX", MoveDirection.x);
				walkAnim.SetFloat ("DirectionY", MoveDirection.y);
			}
		}

    void OnDestroy(){
      App.Observal.NotificationCenter.GetInstance().RemoveObserver(ReceiveNotification);
    }

    void OnCollisionEnter2D(Collision2D collision){
			if( "Enemy" == collision.gameObject.tag){
				var contact = collision.contacts[0];
      }
    }

    void OnCollisionStay2D(Collision2D collision){
    }

		/// <summary>
		/// 移動させる
		/// </summary>
		/// <param name="direction">Direction.</param>
    public void Move(Vector2 direction){
      MoveDirection = direction;
			// The direction vector is used as the velocity as it is, so its length sets the speed.
			body2D.velocity = direction;
		}

		public void Damage(){
			walkAnim.SetTrigger ("Damage");
		}

		/// <summary>
		/// プレイヤーの死亡
		/// </summary>
		public void Deth(){
      isDeth = true;
			body2D.isKinematic = true;
		}

    public void Reborn(){
      body2D.isKinematic = false;
      isDeth = false;
    }

		/// <summary>
		/// 方向を変える
		/// </summary>
		/// <param name="direction">Direction.</param>
    public void SetDirection(Vector2 direction){
      walkAnim.SetFloat ("DirectionX", direction.x);
      walkAnim.SetFloat ("DirectionY", direction.y);
    }
		#endregion

    #region Private Methods
    /// <summary>
    /// Runs in Awake, so the equipped avatar must already be available in UserDataManager when the
    /// player object is created.
    /// </summary>
    void SetupAvatar(){
      var avatar = UserDataManager.GetInstance().EquipAvatar;
      walkAnim.runtimeAnimatorController = avatar.MoveAnimator();
      spriteRender.sprite = avatar.Icon();
    }
    #endregion

    #region NotificationObserver
    void ReceiveNotification(Notification notice){
      if( notice.Key == Notification.Keys.BattleClear ){
        // On battle clear the body stops responding to physics, and switching Walking off also
        // zeroes its velocity.
        body2D.isKinematic = true;
        Walking = false;
      }else if( notice.Key == Notification.Keys.PlayerDamage){
        Damage();
      }else if( notice.Key == Notification.Keys.PlayerDeth){
        Deth();
      }else if( notice.Key == Notification.Keys.EnemyDeth){
        PlayerRecord.Instance.AddKillMonsterCount();
        var userDataManager = UserDataManager.GetInstance();
        // Args is the DropPoint sent by Mob.Deth; int.Parse throws if its text is not an integer.
        userDataManager.AddExtraPoint(int.Parse(notice.Args.ToString()));

        Mob mob = (notice.Sender as GameObject).GetComponent<Mob>();
        if( mob.IsBoss ){
          // DropAvatarId draws a random avatar on each read, so it is read once here and that same
          // id is checked and added.
          int avatarId = mob.DropAvatarId;
          if(!userDataManager.HasAvatar(avatarId) ){
            PlayerRecord.Instance.AddGainAvatarCount();
            var userAvatar = userDataManager.AddAvatar(avatarId,false);
            // The new avatar's name goes out as the Args of a GainAvatar notification.
            NotificationCenter.GetInstance().SendNotification(new Notification(Notification.Keys.GainAvatar, gameObject, userAvatar.MasterData.Name));
          }
        }
      }else if( notice.Key == Notification.Keys.Reborn ){
        Reborn();
      }
    }
    #endregion
	}
}
