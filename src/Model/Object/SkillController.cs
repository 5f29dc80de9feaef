/*
 * Fires the prefab held in Skill from its owning Mob. Once and Repeat skills are switched on and
 * off by the Sensor's OnTrigger calls, while Contact skills switch on after borderFire collisions
 * reported through OnTriggerContact. While on, Update runs Execute each time more than
 * IntervalSeconds has passed; Execute waits for the owner's pre-skill aura, then spawns the skill
 * aimed at the target captured when Execute began, and Once and Contact skills switch off at that
 * moment.
 */
using App.Model.Object.Skills;
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using UnityEngine.SceneManagement;

namespace App.Model.Object{
  /// <summary>
  /// スキルが対象に発射されている間、前方にスキルを発動する
  /// 例）レーザー、火炎放射
  /// </summary>
  public class SkillController : MonoBehaviour, IEventSystemHandler, ISkillHandler{

    public enum ExecuteType{
      Once,       //1回だけ発動
      Repeat,      //継続的に発動
      Contact    //接触で発動
    }


    /// <summary>
    /// スキルの持ち主
    /// </summary>
    public Mob Owner;

    /// <summary>
    /// スキルオブジェクト
    /// </summary>
    public GameObject Skill;

    public ExecuteType ExeType;

    /// <summary>
    /// 発動間隔
    /// </summary>
    public float IntervalSeconds = 1f;

    /// <summary>
    /// 内部タイマー
    /// </summary>
    float diffTime;

    /// <summary>
    /// 発動可能かを管理する
    /// </summary>
    bool isOn;

    /// <summary>
    /// ターゲット
    /// </summary>
    Player target;

    /// <summary>
    /// スキル
    /// </summary>
    GameObject currentSkillObject;

    AbstractSkill originalSkill;

    int tempContactCounter;

    void Awake(){
      Owner = gameObject.GetComponent<Mob>();
    }

    void Start(){
      originalSkill = Skill.GetComponent<AbstractSkill>();
      // The contact countdown starts from the prefab's borderFire, whose field default is 10.
      tempContactCounter = originalSkill.borderFire;
    }

    void Update(){
      if( !isOn ){
        return;
      }

      diffTime += Time.deltaTime;
      // Example: with IntervalSeconds 1, Execute runs on the first frame where the sum passes one
      // second; calls that land during the one-second pre-skill wait are dropped by CallPreSkill.
      if( diffTime > IntervalSeconds ){
        Execute();
        diffTime = 0f;
      }
    }

    /// <summary>
    /// 発動可能にする
    /// </summary>
    public void On(){
      isOn = true;
    }

    /// <summary>
    /// 攻撃しない
    /// </summary>
    public void Off(){
      isOn = false;
      diffTime = 0f;
    }

    /// <summary>
    /// スキルの強制終了
    /// </summary>
    public void ForceStop(){
      // Only the most recently spawned skill object is cleared.
      if( currentSkillObject != null ){
        currentSkillObject.GetComponent<AbstractSkill>().Clear();
      }
    }


    #region ISkillHandler implementation
    public void OnTrigger (bool value, Player p)
    {
      //接触発動の場合はスルーする
      if( ExeType == ExecuteType.Contact ){
        return;
      }

      // On a release the target becomes null, but a pre-skill already waiting keeps the target it
      // captured.
      target = p;
      if( value ){
        On();
      }else{
        Off();
      }
    }
    #endregion

    #region ISkillHandler implementation
    public void OnTriggerContact (Player p)
    {
      //接触発動以外はスルーするる
      if( ExeType != ExecuteType.Contact ){
        return;
      }

      //指定した回数接触したら発動する
      tempContactCounter--;
      // Example: borderFire 3 fires on the third contact, then the counter refills to 3 for the
      // next round.
      if( tempContactCounter <= 0 ){
        target = p;
        On();
        tempContactCounter = originalSkill.borderFire;
      }
    }
    #endregion

    void Execute(){
      //途中で内容が変わらないように捕捉変数を使用する
      var capTarget = target;

      //スキル発動前の前兆
      Owner.CallPreSkill(() => {
        //1回だけ発動もしくは接触発動なら、スキル発動をし終わったらスキルの発動を不可にする
        if( ExeType == ExecuteType.Once || ExeType == ExecuteType.Contact){
          // Off also resets the timer, so the next firing starts a fresh interval.
          Off();
        }

        //スキルを発射する為に、プレハブをインスタンス化する
        currentSkillObject = Instantiate(Skill,
                                         gameObject.transform.position,
                                         gameObject.transform.rotation);
        
        //オブジェクトにオーナーを登録する
        AbstractSkill abstractSkill = currentSkillObject.GetComponent<AbstractSkill>();
        abstractSkill.SetOwner(gameObject);
        // The position is read when the callback runs, after the one-second wait, so the skill
        // aims where the target is then.
        abstractSkill.Execute(capTarget.transform.position);
      });
    }
  }
}
