/*
 * Controls one map panel object. A pointer click invokes a serialized UnityEvent with the panel's
 * GameObject. Selected adds an outline as a second material and enlarges the panel with iTween.
 * DeSelected shrinks it back and strips the outline once the shrink completes. FadeOut and LiftUp
 * remove the outline and animate the panel away before running a caller's callback. originalScale
 * doubles as the selection flag: Vector3.zero means not selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using App.Model.Data;

namespace App.UI.Quest {
    /// <summary>
    /// マップのパネル Object のコントローラ
    /// </summary>
    public class Panel : MonoBehaviour, IPointerClickHandler {
    
        [SerializeField] ClickEvent clickHandler;
        [SerializeField] Material outlineMaterial;//ラインを表示するマテリアル

        private FloorCard floorCard;
        private Vector3 originalScale = Vector3.zero;
        
        public FloorCard CurrentCard;
    
        /// <summary>
        /// Cached in Start; Selected and ResetOutline dereference it, so they must run after Start.
        /// </summary>
        private MeshRenderer mesh;
    
        void Start () {
            mesh = this.gameObject.GetComponent<MeshRenderer>();
        }

        void Update () {
        }
    
        /// <summary>
        /// 選択可能な状態にする
        /// 表示を大きくし、ラインを表示する
        /// </summary>
        public void Selected () {            
            // The mesh ends up with two materials, the current one first and the outline second;
            // ResetOutline relies on this order.
            List<Material> materials = new List<Material>();
            materials.Add(mesh.material);
            materials.Add(outlineMaterial);
            mesh.materials = materials.ToArray();

            // Example: a panel at scale (1,1,1) is recorded, then tweened to x 1.2 and z 1.2, with
            // y untouched.
            originalScale = this.gameObject.transform.localScale;
            
            // iTween calls the named oncomplete method on this GameObject when the scale tween
            // ends.
            iTween.ScaleTo(this.gameObject, iTween.Hash(
                "x", this.gameObject.transform.localScale.x*1.2,
                "z", this.gameObject.transform.localScale.z*1.2,
                "oncomplete",// in callback iTween method
                "CompletedSelection"
            ));
        }
        
        /// <summary>
        /// SelectedorのコールバックIメソッド
        /// </summary>
        public void CompletedSelection () {
        }

        /// <summary>
        /// 選択可能住状態を解除する
        /// 表示を戻し、ラインの表示を取り消す
        /// </summary>
        public void DeSelected () {
            // A zero originalScale means the panel is not selected, so there is nothing to
            // restore.
            if(originalScale==Vector3.zero) return;
            
            iTween.ScaleTo(this.gameObject, iTween.Hash(
                "x", originalScale.x,
                "z", originalScale.z,
                "oncomplete",
                "CompletedDeSelection"
            ));
            // Cleared at once, not on completion, so a second DeSelected during the tween returns
            // early.
            originalScale = Vector3.zero;
        }
        
        /// <summary>
        /// DeSelectedorのコールバックメソッド
        /// </summary>
        public void CompletedDeSelection () {
            // The outline is removed only after the shrink finishes, so it stays visible while
            // scaling down.
            ResetOutline();
        }
        
        private void ResetOutline () {
            // Keeps only the first material, dropping the outline; the mesh must have at least one
            // material.
            Material[] materials = mesh.materials;
            mesh.materials = new Material[]{materials[0]};
        }
        
        /// <summary>
        /// Stored here because iTween's oncomplete names a method and cannot carry the caller's
        /// delegate.
        /// </summary>
        private Action callbackCompletedFadeout;
        
        /// <summary>
        /// フェードアウト
        /// </summary>
        public void FadeOut (Action callback) {
            ResetOutline();
            callbackCompletedFadeout = callback;
            iTween.FadeTo(this.gameObject, iTween.Hash(
                "time",  0.5f, 
                "alpha", 0f,
                "oncomplete",
                "CompletedFadeOut"
            ));
        }
        
        /// <summary>
        /// Rotates to x −90 over 0.5 s and moves to y 8 over 0.7 s. The callback is attached to the
        /// move, the longer of the two tweens.
        /// </summary>
        public void LiftUp (Action callback) {
            ResetOutline();
            
            ITweenAdapter.Instance.Run(
                ITweenAdapter.RunType.RotateTo,
                this.gameObject, iTween.Hash( 
                    "time",  0.5f, 
                    "x",    -90,
                    "easetype", iTween.EaseType.easeOutCubic
                ),
                (go)=>{}
            );
            ITweenAdapter.Instance.Run(
                ITweenAdapter.RunType.MoveTo,
                this.gameObject, iTween.Hash( 
                    "time",  0.7f, 
                    "y",     8,
                    "easetype", iTween.EaseType.easeInQuad
                ),
                 (go)=> {
                    // A null callback is allowed and skipped.
                    if (callback != null) callback.Invoke();
                 }
            );
        }
        
        /// <summary>
        /// FadeOutのコールバックメソッド
        /// </summary>
        public void CompletedFadeOut () {
            // The panel is deactivated before the stored callback runs.
            this.gameObject.SetActive(false);
            callbackCompletedFadeout.Invoke();
        }
        
        /// <summary>
        /// Marked Serializable so the event can be shown and wired in the Inspector.
        /// </summary>
        [Serializable]
        public class ClickEvent: UnityEngine.Events.UnityEvent<GameObject> {}
        
        public void AddClickHandler (UnityEngine.Events.UnityAction<GameObject> clickEvent) {
            this.clickHandler.AddListener(clickEvent);
        }
        
        /// <summary>
        /// Passes this panel's GameObject so a shared listener can tell which panel was clicked.
        /// </summary>
        public void OnPointerClick (PointerEventData eventData) {
            if(clickHandler != null) clickHandler.Invoke(this.gameObject);
        }
    }
}
