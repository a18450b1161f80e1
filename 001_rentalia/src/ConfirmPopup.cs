using System;

/// <summary>
/// Asks a question; Confirm and Cancel (its buttons) report the answer and close it.
/// </summary>
public class ConfirmPopup : BasicPopup
{
	public UILabel text;

	public event Action PopupConfirmed;
	public event Action PopupCancelled;

	/// <summary>
	/// Both are localization keys; text that is no key shows as it is.
	/// </summary>
	public void Init(string textKey, string titleKey)
	{
		text.text = Localization.Get(textKey);
		title.text = Localization.Get(titleKey);
	}

	public void Confirm()
	{
		if (PopupConfirmed != null)
		{
			PopupConfirmed();
		}
		Close();
	}

	public void Cancel()
	{
		if (PopupCancelled != null)
		{
			PopupCancelled();
		}
		Close();
	}
}
