/*
 * Root of a panel tree: its three methods hand this panel to PanelBase.Util to bind, initialise or
 * update the whole tree.
 */
using UnityEngine;

namespace Braralio {
	public abstract class RootPanelBase : PanelBase {
		protected RootPanelBase() : base() {
		}

		public void InitAll() {
			Util.InitRoot(this);
		}

		public void UpdateAll() {
			Util.UpdateRoot(this);
		}

		public void ResetAll(string path) {
			Util.ResetRoot(this, path);
		}
	}
}
