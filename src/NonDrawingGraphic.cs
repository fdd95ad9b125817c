using UnityEngine;
using UnityEngine.UI;

//based on https://forum.unity.com/threads/creating-explicit-non-drawing-elements-for-ui-layout.324483/#post-2101079
//A Non-Drawing Graphic is basically a "nothing" element
//so it doesn't show up in the scene or in the game's render
//(no textures, backgrounds, or fonts are drawn)
//but so it can participate in layouts and alignments.
public class NonDrawingGraphic : Graphic{
	public override void SetMaterialDirty() {}
	public override void SetVerticesDirty() {}
	protected override void OnPopulateMesh(VertexHelper vh){
		vh.Clear();
	}
}
