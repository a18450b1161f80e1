using System;

namespace com.rentalia.auth
{
	/// <summary>
	/// The menu that lists the login options and shows their notices and questions.
	/// </summary>
	public interface ILoginSelector
	{
		void ShowNotification(string notificationText, Action onClose = null);
		void ShowConfirmation(string confirmationText, Action<bool> onConfirmationSubmitted);
	}
}
