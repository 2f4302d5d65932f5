/*
 * Editor component that groups lights into a rig. It registers with the world's
 * LightManagerGameComponent on create, unregisters on destroy, and can make its own GameObject the
 * manager's active rig. Gizmo visibility and colour go only to the lights in ReferencedLights at
 * the time of the call, so lights added later keep their old settings until the setter or
 * SetGizmosColor runs again.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
	[Component("Graphics/Lighting/LightRig", false)]
	public class LightRigGameComponent : Component
	{
		public List<LightGameComponent> ReferencedLights;

		public bool Dirty;

		/// <summary>
		/// Empties the light list and clears Dirty; the gizmo and radius settings are left as they
		/// are.
		/// </summary>
		public void reset()
		{
			ReferencedLights.Clear();
			Dirty = false;
		}

		private bool m_showLightGizmos;
		[System.ComponentModel.Category("005.Display")]
		public bool ShowLightGizmos
		{
			get { return m_showLightGizmos; }
			set
			{
				m_showLightGizmos = value;
				foreach (LightGameComponent light in ReferencedLights)
				{
					light.ShowGizmo = m_showLightGizmos;
				}
			}
		}

		// Called on the editor to indicated the light rig active state
		// grey : bakable inactive
		// red : unbakable active
		// green : bakable active
		// maroon : unbakable inactive
		public void SetGizmosColor(bool isActive)
		{
			foreach (LightGameComponent light in ReferencedLights)
			{
				light.gizmoColor = light.IsBakable ? (isActive ? Color.Green : Color.Grey) : (isActive ? Color.Red : Color.Maroon);
			}
		}

		/// <summary>
		/// The squared radius is written only by the AutoActivateRadius setter, which keeps it in
		/// step: setting 3 stores 9. Both fields start at 1, so they agree from the start.
		/// </summary>
		private float mAutoActivateRadiusSq = 1f;
		public float AutoActivateRadiusSq { get { return mAutoActivateRadiusSq; } }
		private float mAutoActivateRadius = 1f;
		public float AutoActivateRadius
		{
			get { return mAutoActivateRadius; }
			set
			{
				mAutoActivateRadius = value;
				mAutoActivateRadiusSq = mAutoActivateRadius * mAutoActivateRadius;
			}
		}
		
		public LightRigGameComponent()
		{
			ReferencedLights = new List<LightGameComponent>();
			Dirty = false;
		}

		protected override void OnCreate()
		{
			base.OnCreate();
			// The null-conditional call skips registration in worlds that have no light manager,
			// and OnDestroy does the same for unregistering.
			World.GetGlobalComponent<LightManagerGameComponent>()?.RegisterLightRig(this);
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy();
			World.GetGlobalComponent<LightManagerGameComponent>()?.UnRegisterLightRig(this);
		}

		[Verb("Set Active")]
		public void SetActive()
		{
			// Makes this rig's GameObject the manager's active rig; nothing happens if there is no
			// manager.
			var light = World.GetGlobalComponent<LightManagerGameComponent>();
			if (light != null)
				light.ActiveLightRig = GameObject;
		}
	}
}
