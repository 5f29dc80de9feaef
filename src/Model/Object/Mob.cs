/*
 * Drives an enemy whose stats come from the Monster passed to Setup, so Setup must run before any
 * stat property, IsDeth or DisplayStamina is read. All mobs share the one bar found under "Stamina
 * Enemy": DisplayStamina loads this mob's values into it, and Damage reduces that bar and copies
 * its value back into MobStatus. Movement is set from outside through Move, skills announce
 * themselves through CallPreSkill's timed aura, and on death the mob stops its skill, records the
 * kill and notifies the NotificationCenter. Player death and rebirth notifications freeze and
 * release its physics body.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;
using App.Extensions;
using App.Model.Data;
using App.Model.Database.Entities;
using App.Model.Database.Tables;
using App.UI;
using App.Observal;

namespace App.Model.Object{
  /// <summary>
  /// エネミー
  /// </summary>
  public class Mob : MonoBehaviour{

    public Bar Stamina;

    #region Fields
    /// <summary>
    /// 移動ベクトル
    /// </summary>
    public Vector2 MoveDirection = Vector2.zero;

    /// <summary>
    /// スキルが放たれるまでにあるアニメーション
    /// </summary>
    GameObject EffectPreSkill;

    Animator walkAnim;
    Rigidbody2D body2D;
    Monster targetMonster;
    MobStatus mobStatus;
    Action callbackAnimation;

    //生成したスキルエフェクト
    GameObject shownEffectPreSkill;

    float speed = 1f;
    #endregion

    #region Properties
    public int HP{
      get{
        return targetMonster.HP;
      }
    }

    public int ATK{
      get{
        return targetMonster.ATK;
      }
    }

    public int DEF{
      get{
        return targetMonster.DEF;
      }
    }

    public bool IsBoss{
      get{
        return targetMonster.IsBoss;
      }
    }

    public bool IsLastBoss{
      get{
        // A monster with RowID 9 counts as the last boss, which changes the notification Deth
        // sends.
        return targetMonster.RowID == 9;
      }
    }

    public int DropAvatarRatio{
      get{
        return targetMonster.DropAvatarRatio;
      }
    }

    public int DropAvatarId{
      get{
        // Each read draws again from RandomOneAvatar, so a caller should read it once per drop.
        return targetMonster.RandomOneAvatar();
      }
    }

    public string Name{
      get{
        return targetMonster.Name;
      }
    }

    public bool IsDeth{
      get{
        return mobStatus.CurrentStamina <= 0f;
      }
    }

    public Rigidbody2D Body2D{
      get{
        return body2D;
      }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Mobを初期化する
    /// </summary>
    void Awake () {
			EffectPreSkill = Resources.Load<GameObject>("Prefabs/Effects/Aura");
			walkAnim = gameObject.GetComponent<Animator> ();
      App.Observal.NotificationCenter.GetInstance().AddObserver( OnReceiveNotification );
		}

    void Start () {
			// Both lookups run in Start, so Move needs this mob to have started, and Damage or
			// DisplayStamina need it too unless Stamina was assigned through the public field.
			Stamina = GameObject.Find("Stamina Enemy").GetComponent<Bar>();
      body2D = gameObject.GetComponent<Rigidbody2D>();
		}
		
		void Update () {
		}
    void FixedUpdate(){
    }

    void OnDestroy(){
      App.Observal.NotificationCenter.GetInstance().RemoveObserver(OnReceiveNotification);
    }

    void OnCollisionEnter2D(Collision2D collision){
			if( "Player" == collision.gameObject.tag){
				var contact = collision.contacts[0];
				// Pushes the player along the contact normal with a force of 100, then reports the
				// contact to ISkillHandler components on this object, such as SkillController, so
				// Contact-type skills can count it.
				collision.gameObject.GetComponent<Rigidbody2D>().AddForce(contact.normal * 100);
        ExecuteEvents.Execute<ISkillHandler>(gameObject, null, (target, y) => target.OnTriggerContact(collision.gameObject.GetComponent<Player>()));
			}
    }

    /// <summary>
    /// 初期設定
    /// </summary>
    /// <param name="monster">Monster.</param>
    public void Setup(Monster monster){
      targetMonster = monster;
      // MobStatus starts from the HP property, which reads the targetMonster assigned just above.
      mobStatus = new MobStatus(HP);
      speed = monster.Speed;
    }

		/// <summary>
		/// スタミナを表示する
		/// </summary>
		public void DisplayStamina(){
			// Because the bar is shared, this must be called for the mob about to take damage;
			// Battler does so when it picks a target.
			Stamina.Setup(mobStatus.MaxStamina, mobStatus.CurrentStamina);
      Stamina.CharaName.text = targetMonster.Name;
		}

		/// <summary>
		/// 歩く
		/// </summary>
		/// <param name="direction">Direction.</param>
    public void Move(Vector2 direction){
			MoveDirection = direction;
			walkAnim.SetBool ("IsPrepared", true);
			walkAnim.SetBool ("IsWalking", true);
			// Velocity is direction times speed, so while PreSkill holds speed at 0 the next Move
			// stops the mob.
			body2D.velocity = MoveDirection * speed;
			walkAnim.SetFloat ("DirectionX", MoveDirection.x);
			walkAnim.SetFloat ("DirectionY", MoveDirection.y);
		}

		/// <summary>
		/// 待機
		/// </summary>
		public void Wait(){
			walkAnim.SetBool ("IsWalking", false);
			MoveDirection = Vector2.zero;
		}

		/// <summary>
		/// 方向を設定する
		/// </summary>
		/// <param name="direction">Direction.</param>
    public void SetDirection(Vector2 direction){
			walkAnim.SetBool ("IsPrepared", true);
			walkAnim.SetFloat ("DirectionX", direction.x);
			walkAnim.SetFloat ("DirectionY", direction.y);
		}

		/// <summary>
		/// ダメージ
		/// </summary>
		public void Damage(float damage, Action<float> callback){
      // The bar does the subtraction and mobStatus then mirrors the bar, so the bar must currently
      // show this mob or its stamina is taken from another one.
      Stamina.ReduceFrom(damage, (Bar sender) => { callback(sender.ActualValue); });
      mobStatus.CurrentStamina = Stamina.ActualValue;
		  walkAnim.SetTrigger("Damage");
			if(IsDeth){
        Deth();
      }
		}

		/// <summary>
		/// 死
		/// </summary>
		public void Deth(){
      var skillController = gameObject.GetComponent<SkillController>();
      if( skillController != null ){
        skillController.ForceStop();
      }

      UserDataManager.GetInstance().AddMonsterRecord(targetMonster);

		  walkAnim.SetTrigger("Deth");
      // Removing the collider stops further collisions with the player once the death trigger is
      // set.
      Destroy(gameObject.GetComponent<Collider2D>());
      if( IsLastBoss ){
        NotificationCenter.GetInstance().SendNotification(new Notification(Notification.Keys.LastBossDeth, gameObject, null));
      }else{
        // DropPoint travels as the notification's Args, which Player parses as an integer to add
        // extra points.
        NotificationCenter.GetInstance().SendNotification(new Notification(Notification.Keys.EnemyDeth, gameObject, targetMonster.DropPoint));
      }
		}

    public void OnPreDestroy(){
      SEManager.Instance.Play(Sound.SE.Destroy);
    }

    public void OnDidDeth(){
      Destroy (gameObject);
    }

    /// <summary>
    /// スキルが発動するまでの演出、
    /// スキルが放たれた際にcallbackを呼び出す
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void CallPreSkill(System.Action callback){
      // A pending pre-skill blocks new requests, so calls during the one-second wait are dropped,
      // not queued.
      if( callbackAnimation != null ){
        return ;
      }

      callbackAnimation = callback;

      StartCoroutine(PreSkill());
    }

    IEnumerator PreSkill(){
      // The speed before the wait is kept here and restored after the callback runs.
      var capSpeed = speed;

      //隙を作る為に足を止める
      speed = 0f;

      //オーラを有効にする
      shownEffectPreSkill = Instantiate(EffectPreSkill,
                                               gameObject.transform.position,
                                               gameObject.transform.rotation);

      // Parenting the aura to the mob keeps it on the mob while it moves.
      shownEffectPreSkill.transform.SetParent(gameObject.transform);

      //発動の隙
      yield return new WaitForSeconds(1.0f);

      //リミット秒数だけ溜めたら発動する
      Destroy(shownEffectPreSkill);

      // callbackAnimation is cleared only after the callback returns, so a CallPreSkill made from
      // inside the callback is still ignored.
      callbackAnimation();
      callbackAnimation = null;
      speed = capSpeed;
    }

    /// <summary>
    /// Events whe fin pre skill animation.
    /// </summary>
    public void OnFinPreSkillAnimation(){
    }
    #endregion //Methods

    #region NotificationObserver
    public void OnReceiveNotification(Notification notification){
      var key = notification.Key;
      switch(key){
        case Notification.Keys.PlayerDeth:
          //プレイヤーの死亡
          body2D.velocity = Vector2.zero;
          // A kinematic body is not pushed by collisions or forces while the player is dead; the
          // Reborn case turns physics back on.
          body2D.isKinematic = true;
          break;
        case Notification.Keys.Reborn:
          //プレイヤーのリボーン
          body2D.isKinematic = false;
          break;
      }
    }
    #endregion


  }//Mob
}
