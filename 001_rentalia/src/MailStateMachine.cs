/*
 * Registers a MailState under "Mail", names the machine, then runs the base start.
 */
using UnityEngine;

public class MailStateMachine : MenuStateMachine
{
    public override void Start()
    {
        menuStates.Add("Mail", new MailState());
        menuName = "Mail";
        base.Start();
    }
}
