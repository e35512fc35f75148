/*
 * Component that only holds an inspector-set array of PediaPack entries.
 */
using UnityEngine;

namespace Zaltabex.Keepers{
	public class SharedKeeperEditor : MonoBehaviour {
		public PediaPack[] pediaList;
	}
}
