/*
 * Works as a Mob's detection range: the first living player to enter its trigger becomes the
 * target, Update aims the parent at that player each frame, and FixedUpdate moves the parent in
 * that direction. Losing the player, by exit or death, stops the parent and tells its skill
 * handlers through OnTrigger(false).
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

namespace App.Model.Object{
  public class Sensor : MonoBehaviour{

    //親オブジェクト
    public Mob parent;

    //対象オブジェクト
    GameObject target;

    PlayerStaminaController targetPlayerStaminaController;

    Vector2 moveDirection;

    void Awake(){
      target = null;		//対象オブジェクトを初期化
    }

    void Start(){
      moveDirection = Vector2.zero;
    }

    void Update(){

      //対象オブジェクトが無い、もしくは親が死亡していれば何もしない
      if( target == null || parent.IsDeth){
        return;
      }

      if( targetPlayerStaminaController.IsDeth ){
        releaseTarget();
        return;
      }
      Vector2 toTarget = target.transform.position - parent.transform.position;
      // Only the direction is kept; the Mob's own speed sets how fast it walks.
      moveDirection = toTarget.normalized;
    }

    void FixedUpdate(){
      if( target == null || parent.IsDeth ){
        // Without a target, or once the parent is dead, its velocity is zeroed on every physics
        // step.
        parent.Body2D.velocity = Vector2.zero;
        return;
      }

      parent.Move(moveDirection);
    }



    /// <summary>
    /// CircleColliderと接触を開始した
    /// </summary>
    /// <param name="collider">Collider.</param>
    void OnTriggerEnter2D(Collider2D collider)
    {
      //対象オブジェクトが設定済みなら終了
      if (target != null || parent.IsDeth){
        // One target at a time; other players entering are ignored until it is released.
        return;
      }

      var playerStaminaController = collider.gameObject.GetComponent<PlayerStaminaController>();
      //プレイヤー以外の場合
      if( playerStaminaController == null ) {
        return;
      }

      if( playerStaminaController.IsDeth ){
        return;
      }

      target = collider.gameObject;
      targetPlayerStaminaController = playerStaminaController;

      // Skill handlers on the parent, such as SkillController, get OnTrigger(true) with the
      // player, which turns on Once and Repeat skills.
      ExecuteEvents.Execute<ISkillHandler>(parent.gameObject, null, (handler, y) => handler.OnTrigger(true, collider.gameObject.GetComponent<Player>()));
    }

    /// <summary>
    /// CircleColliderとの接触が終了した
    /// </summary>
    /// <param name="collider">Collider.</param>
    void OnTriggerExit2D(Collider2D collider)
    {
      if (target == null){
        return;
      }

      var player = collider.gameObject.GetComponent<Player>();

      // 対象がプレイヤーでなければ抜ける
      if ( player == null) {
        return;
      }

      releaseTarget();
    }

    void releaseTarget(){
      parent.Wait();
      target = null;		//対象オブジェクトを初期化
      targetPlayerStaminaController = null;
      ExecuteEvents.Execute<ISkillHandler>(parent.gameObject, null, (handler, y) => handler.OnTrigger(false, null));
    }
  }
}
