// Stand-in for the Unity engine's UI Graphic (UnityEngine.UI): colour, and the dirty-layout,
// dirty-material and dirty-vertices callbacks, raised when the graphic is marked dirty.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;

        [NonSerialized]
        private UnityAction m_OnDirtyLayoutCallback;
        [NonSerialized]
        private UnityAction m_OnDirtyMaterialCallback;
        [NonSerialized]
        private UnityAction m_OnDirtyVertsCallback;

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color.Equals(value)) return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        // As in the engine, an inactive graphic is not rebuilt and raises no callback.
        public virtual void SetLayoutDirty()
        {
            if (!IsActive()) return;
            if (m_OnDirtyLayoutCallback != null) m_OnDirtyLayoutCallback();
        }

        public virtual void SetVerticesDirty()
        {
            if (!IsActive()) return;
            if (m_OnDirtyVertsCallback != null) m_OnDirtyVertsCallback();
        }

        public void RegisterDirtyLayoutCallback(UnityAction action) { m_OnDirtyLayoutCallback += action; }
        public void UnregisterDirtyLayoutCallback(UnityAction action) { m_OnDirtyLayoutCallback -= action; }
        public void RegisterDirtyVerticesCallback(UnityAction action) { m_OnDirtyVertsCallback += action; }
        public void UnregisterDirtyVerticesCallback(UnityAction action) { m_OnDirtyVertsCallback -= action; }
        public void RegisterDirtyMaterialCallback(UnityAction action) { m_OnDirtyMaterialCallback += action; }
        public void UnregisterDirtyMaterialCallback(UnityAction action) { m_OnDirtyMaterialCallback -= action; }
    }
}
