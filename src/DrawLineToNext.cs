/*
 * Only in the editor, each gizmo pass reads the object's name as prefix_number and looks under the
 * same parent for the sibling named prefix_(number+1). When show is set, it copies this object's
 * material color onto that sibling and draws a debug line to it. It then copies show onto the
 * sibling's own component, so one toggle spreads down the numbered chain over later passes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DrawLineToNext : MonoBehaviour {

    public bool show;

    private Color color = Color.cyan;

    public void OnDrawGizmos() {
        if (!Application.isPlaying) {
            // edit model to see line.
            color = this.renderer.sharedMaterial.color;

            string curName = this.gameObject.name;
            // For example, "Node_3" gives prefix "Node" and index 4, so the lookup is "Node_4"; a
            // name with no underscore or a non-numeric suffix does nothing.
            int underline = curName.LastIndexOf("_");
            if (underline < 0) {
                return;
            }
            string prefix = curName.Substring(0, underline);
            string indexStr = curName.Substring(underline+1);
            int index;
            if (int.TryParse(indexStr, out index)) {
                index++;

                string nextName = prefix + "_" + index;
                Transform next = this.gameObject.transform.parent.FindChild(nextName);

                if (next != null) {
                    // find next, 
                    // draw color, 
                    if (show) {
                        // Writing sharedMaterial changes the material asset itself, so every
                        // object using that material takes the color.
                        next.renderer.sharedMaterial.color = this.renderer.sharedMaterial.color;
                        Debug.DrawLine(this.transform.position, next.position, color);
                    }
                   
                    DrawLineToNext temp = next.gameObject.GetComponent<DrawLineToNext>();
                    if (temp != null) {
                        temp.show = show;
                    }
                }
            }
        }
    }
}
