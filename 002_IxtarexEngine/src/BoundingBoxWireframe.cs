/*
 * Draws a box around another game object's extent. The box is recomputed on each editor update
 * from the world bounding boxes of the objects under that game object. Its own object is flagged
 * editor-only, so the filter in UpdateBoundingBox leaves it out.
 */
using Ixtarex.Engine;
using System.Linq;

namespace Ixtarex.Engine
{
	public class BoundingBoxWireframe : BoxWireframe
	{
		GameObject BoundingBoxGameObject;
		
		public BoundingBoxWireframe(Color32 color, GameObject boundingBoxGameObject) : base(color)
        {
			BoundingBoxGameObject = boundingBoxGameObject;
			GameObject.Name = "Editor.SelectionBox";
			GameObject.EditorOnly = true;
			UpdateBoundingBox();
        }
		
		public void UpdateBoundingBox()
		{
			// Unions the world boxes of SceneNodeComponents on enabled, non-editor-only objects,
			// starting from AxisBox3.Empty.
			AxisBox3 bb = BoundingBoxGameObject.EnumerateRecursively(o => !o.EditorOnly && o.Enabled).SelectMany(o => o.Components.OfType<SceneNodeComponent>()).
				Select(m => m.WorldBoundingBox).Aggregate(AxisBox3.Empty, AxisBox3.Union);
			
			if (!bb.IsEmpty)
			{
				Min = bb.MinEdge;
				Max = bb.MaxEdge;
			}
			else
			{
				//uses default where there is not valid found
				Min = BoundingBoxGameObject.WorldPosition - new Vector3(0.5f, 0.5f, 0.5f); // Min + 0.5f
				Max = Min + new Vector3(1, 1, 1); // 1 for the whole size!
			}
		}

		public override void OnEditorUpdate()
		{
			//update size every frame
			UpdateBoundingBox();
			
			base.OnEditorUpdate();
		}
	}
}
