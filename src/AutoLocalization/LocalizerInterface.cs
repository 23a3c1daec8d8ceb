/*
 * Declares a single UI refresh call that Unity's event system can dispatch to any implementing
 * component.
 */
using UnityEngine.EventSystems;

namespace AutoLocalization
{
public interface LocalizerInterface : IEventSystemHandler
{
	void UpdateUI();
}
}
