// Stand-in for the Unity engine's UI BaseVertexEffect and UIVertex (UnityEngine.UI): an effect that
// edits the vertices of the Graphic on its GameObject.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct UIVertex
    {
        public Vector3 position;
    }

    public abstract class BaseVertexEffect : UIBehaviour
    {
        [NonSerialized]
        private Graphic m_Graphic;

        protected Graphic graphic
        {
            get
            {
                if (m_Graphic == null) m_Graphic = GetComponent<Graphic>();
                return m_Graphic;
            }
        }

        public abstract void ModifyVertices(List<UIVertex> verts);
    }
}
