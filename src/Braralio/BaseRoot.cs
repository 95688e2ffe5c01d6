/*
 * Root panel that collects every SfxComponent under its transform in OnStart and forwards each
 * update to them, so OnStart must run first.
 */
using UnityEngine;

namespace Braralio {
	public class BaseRoot : RootPanelBase {
		private SfxComponent[] m_sfxComponentz;

		protected override void OnStart()
    {
      m_sfxComponentz = gameObject.transform.GetComponentAll<SfxComponent>();
		}

		protected override void OnUpdate()
		{
			foreach (var componet in m_sfxComponentz)
			{
        componet.UpdateByRoot();
      }
    }
	}
}
