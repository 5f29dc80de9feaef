/*
 * Keeps the player's stamina in UserDataManager.HP and shows it on the bar found under "Stamina
 * Player". Damage and Cure change the bar first and copy its value back to HP; Damage then
 * announces either PlayerDamage or, once per death, PlayerDeth. A Reborn notification heals to
 * MaxHP and grants 1.5 seconds of invincibility, while BattleClear makes all later damage ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using App.Model.Data;
using App.Model.Database.Entities;
using App.Model.Database.Tables;
using App.UI;
using App.Observal;
using App.Extensions;

namespace App.Model.Object{
  public class PlayerStaminaController : MonoBehaviour{
    #region Fields
    /// <summary>
    /// ユーザデータマネージャ
    /// </summary>
    UserDataManager ud = UserDataManager.GetInstance();

    Bar Stamina;
    bool sendedDethNotification = false;
    bool cleardBattle = false;

    float invincibleTime = 0;
    #endregion

    #region Properties
    public bool IsDeth{
      get{
        return ud.HP <= 0f;
      }
    }

    public bool IsInvincible{
      get{
        return invincibleTime > 0;
      }
    }

    public int CurrentStamina{
      get{
        return ud.HP;
      }
    }
    #endregion

    #region Methods
    void Awake(){
      Stamina = GameObject.Find("Stamina Player").GetComponent<Bar>();
      App.Observal.NotificationCenter.GetInstance().AddObserver(ReceiveNotification);
    }

    void Start(){
      Stamina.Setup(ud.MaxHP, ud.HP);
      Stamina.CharaName.text = ud.EquipAvatar.Name;
    }

    // destroyメソッド
    void OnDestroy() {
      App.Observal.NotificationCenter.GetInstance().RemoveObserver(ReceiveNotification);
    }

    /// <summary>
    /// 攻撃された
    /// </summary>
    /// <param name="damage">Damage.</param>
    /// <param name="callback">Callback.</param>
    public void Damage(float damage, Action<float> callback){
      // Damage is dropped after the battle is cleared and while the invincibility countdown is
      // above zero.
      if( cleardBattle || IsInvincible ){
        return;
      }

      Stamina.ReduceFrom(damage, (Bar sender) => { callback(sender.ActualValue); });
      ud.HP = Stamina.ActualValue;
      // sendedDethNotification lets PlayerDeth go out once; further hits while HP stays at or
      // below zero send nothing until Cure resets the flag.
      if(IsDeth && !sendedDethNotification){
        Deth();
      }else if( !IsDeth ){
        sendedDethNotification = false;
        NotificationCenter.GetInstance().SendNotification(new Notification(Notification.Keys.PlayerDamage, gameObject));
      }
    }

    public void Cure(float cure, Action<float> callback){
      sendedDethNotification = false;
      Stamina.GainFrom(cure, (Bar sender) => { callback(sender.ActualValue); });
      ud.HP = Stamina.ActualValue;
    }

    /// <summary>
    /// 死亡
    /// </summary>
    public void Deth(){
      sendedDethNotification = true;
      NotificationCenter.GetInstance().SendNotification(new Notification(Notification.Keys.PlayerDeth, gameObject));
    }

    void ReceiveNotification(Notification notice){
      var key = notice.Key;
      switch(key){
        case Notification.Keys.Reborn:
          // Cure also resets the death flag, so a later death is announced again.
          Cure(UserDataManager.GetInstance().MaxHP, (val) => {});
          // iTween counts invincibleTime from 1.5 down to 0 over 1.5 seconds, calling
          // OnUpdateInvincible on each step; the completion callback sets it to exactly 0 so
          // IsInvincible turns false.
          invincibleTime = 1.5f;
          ITweenAdapter.Instance.Run(ITweenAdapter.RunType.ValueTo, gameObject, iTween.Hash(
              "time", invincibleTime,
              "from", invincibleTime,
              "to", 0,
              "onupdate", nameof(OnUpdateInvincible)
          ), (GameObject go) => {
              invincibleTime = 0;
          });
          break;
        case Notification.Keys.BattleClear:
          cleardBattle = true;
          break;
        case Notification.Keys.ChangeCurrentAvatar:
          Stamina.CharaName.text = UserDataManager.GetInstance().EquipAvatar.Name;
          break;
      }
    }

    public void OnUpdateInvincible(float newValue){
      invincibleTime = newValue;
    }
    #endregion
  }
}
