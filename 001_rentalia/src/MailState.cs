/*
 * Menu state that pushes the "Mail" menu when it initializes.
 */
using UnityEngine;

public class MailState : MenuState
{

    public override void Init()
    {
        PushMenu("Mail");
    }

    public override void Close()
    {
        base.Close();
    }
}
