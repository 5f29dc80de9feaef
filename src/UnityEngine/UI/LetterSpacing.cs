/*
 * Spreads the letters of a UI Text by shifting each glyph's four vertices sideways after Unity
 * builds the mesh. ModifyVertices walks the text line by line and moves the nth letter of a line
 * right by n times the offset. It then pulls the whole line back by a share of its added width
 * chosen by horizontal alignment, so left, centred and right text keep their anchor. The spacing
 * setter marks the graphic's vertices dirty so the mesh is rebuilt and this effect runs again.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Effects/Letter Spacing", 14)]
    public class LetterSpacing : BaseVertexEffect
    {
        [SerializeField]
        private float m_spacing;

        protected LetterSpacing()
        { }

        /// <summary>
        /// The Spacing of letters.
        /// </summary>
        public float spacing
        {
            get { return m_spacing; }
            set
            {
                // Skipping an unchanged value avoids a needless mesh rebuild.
                if (m_spacing == value)
                    return;
                m_spacing = value;
                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }

        /// <summary>
        /// Adjust the spacing of every letter.
        /// </summary>
        /// <param name="verts">The vertexes to test.</param>
        public override void ModifyVertices(List<UIVertex> verts)
        {
            // An inactive component leaves the vertices untouched.
            if (!IsActive())
            {
                return;
            }

            // The text component we're modifying.
            Text text = GetComponent<Text>();
            // Without a Text component nothing is shifted, and the warning repeats on every
            // rebuild.
            if (text == null)
            {
                Debug.LogWarning("LetterSpacing: Missing Text component");
                return;
            }
            
            // Break by line.
            string[] lines = text.text.Split('\n');
            
            // This is the position we shift all our vertices.
            Vector3 pos;

            // Modified depending on the alignment and number of characters.
            float letterOffset = spacing * text.fontSize / 100;
            // Becomes 0, 0.5 or 1 for left, centre or right alignment, giving the share of a
            // line's added width to pull back.
            float alignmentFactor = 0;
            // Counts glyph quads across all lines; glyph n owns the four vertices starting at n *
            // 4.
            int glyphIdx = 0; // Tracks the glyph being updated

            // Set the anchor factor and end cap.
            switch (text.alignment)
            {
                case TextAnchor.LowerLeft:
                case TextAnchor.MiddleLeft:
                case TextAnchor.UpperLeft:
                    alignmentFactor = 0f;
                    break;

                case TextAnchor.LowerCenter:
                case TextAnchor.MiddleCenter:
                case TextAnchor.UpperCenter:
                    alignmentFactor = 0.5f;
                    break;
                    
                case TextAnchor.LowerRight:
                case TextAnchor.MiddleRight:
                case TextAnchor.UpperRight:
                    alignmentFactor = 1f;
                    break;

                default:
                    break;
            }
            
            // For every line in our text...
            for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
            {    
                // Go through every letter.
                string line = lines[lineIndex];
                // The offset
                float alignmentOffset = (line.Length - 1) * letterOffset * alignmentFactor;
                    
                // For example, spacing 10 at font size 20 gives letterOffset 2; a centred
                // five-letter line gets alignmentOffset (5 - 1) * 2 * 0.5 = 4, so its letters move
                // by -4, -2, 0, 2 and 4 and the line stays centred.
                for (int i = 0; i < line.Length; i++)
                {
                    int baseIdx = glyphIdx * 4;
                    int topLeftIdx = glyphIdx * 4 + 1;
                    int topRightIdx = glyphIdx * 4 + 2;
                    int botRightIdx = glyphIdx * 4 + 3;

                    // Check if we missed a letter (empty vertices).
                    if (botRightIdx > verts.Count - 1){
                        // Stops once the text has more characters than vertex quads, leaving later
                        // letters unshifted.
                        return;
                    }

                    // UIVertex is a struct, so these are copies that must be written back after
                    // shifting.
                    UIVertex baseVert = verts[baseIdx];
                    UIVertex topLeftVert = verts[topLeftIdx];
                    UIVertex topRightVert = verts[topRightIdx];
                    UIVertex botRightVert = verts[botRightIdx];

                    // How much we'll move this character's vertices by.
                    pos = Vector3.right * (letterOffset * i - alignmentOffset);

                    // We'll move all four of this character's vertices.
                    baseVert.position += pos;
                    topLeftVert.position += pos;
                    topRightVert.position += pos;
                    botRightVert.position += pos;

                    // Set those vertices back in place.
                    verts[baseIdx] = baseVert;
                    // Without these writes the shifted copies would be lost and the mesh would
                    // stay unchanged.
                    verts[topLeftIdx] = topLeftVert;
                    verts[topRightIdx] = topRightVert;
                    verts[botRightIdx] = botRightVert;
                        
                    // Move onto the next glyph.
                    glyphIdx++;
                }

                // Skip the terminating glyph and move onto the next one.
                glyphIdx++; 
            }
        }
    }
}
