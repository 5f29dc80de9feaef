/*
 * Restarts the dungeon from the current floor: it reads the floor from the tagged PanelManager,
 * calls Exit, then reloads the Dungeon scene with that floor as DungeonStep.
 */
using System.Collections.Generic;
using App.Model.Data;
using UnityEngine;

namespace App.UI.Quest
{
  public class ButtonRetry : MonoBehaviour
    {
    PanelManager panelManager;

    void Start ()
    {
      panelManager = GameObject.FindWithTag("PanelManager").GetComponent<PanelManager>();
    }
        
    public void OnClick()
    {
      // Read before Exit so the value passed on is the floor from before Exit runs.
      var step = this.panelManager.CurrentFloor;
      // データの削除・永続化
      this.panelManager.Exit();
      SceneConector.Instance.LoadScene(SceneConector.Scenes.Dungeon, new Dictionary<SceneConector.Args, object>(){
        {SceneConector.Args.DungeonStep, step}
      });
    }
  }
}
