using UnityEngine.EventSystems;

namespace App.Model.Object{
  /// <summary>
  /// Receives the sensor's trigger (a player entering or leaving range) and body contact with the player.
  /// </summary>
  public interface ISkillHandler : IEventSystemHandler {
    void OnTrigger(bool value, Player p);
    void OnTriggerContact(Player p);
  }
}
