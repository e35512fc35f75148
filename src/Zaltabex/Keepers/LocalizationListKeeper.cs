/*
 * Component that only holds an inspector-set array of available localizations.
 */
using UnityEngine;

namespace Zaltabex.Keepers{
	public class LocalizationListKeeper : MonoBehaviour {
		public LocalizationInfo[] Localizations;
	}
}
