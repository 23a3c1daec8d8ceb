/*
 * Declares what a platform alert backend provides: showing and dismissing an Alert, a dismissal
 * callback, and named events.
 */
using System;

namespace PaperPlaneTools
{
	public interface IAlertPlatformAdapter
	{
		void SetOnDismiss(Action action);

		void Show(Alert alert);

		void Dismiss();

		void HandleEvent(string name, string value);
	}
}
