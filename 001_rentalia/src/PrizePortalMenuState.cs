/// <summary>
/// Carries the ad placement, the minPPEarned and maxPPEarned bounds and the pull cap flag handed in
/// by its state machine; Init only pushes the menu named PrizePortalMenu.
/// </summary>
public class PrizePortalMenuState : MenuState
{
    public bool      capPulls_ = false;
    public string    adPlacement_ = string.Empty;
    public int       minPPEarned_ = -1;
    public int       maxPPEarned_ = -1;

    public PrizePortalMenuState( string adPlacement, int minPPEarned, int maxPPEarned, bool capPulls ) 
    { 
        adPlacement_ = adPlacement;
        minPPEarned_ = minPPEarned;
        maxPPEarned_ = maxPPEarned;
        capPulls_ = capPulls;        
    }

    public override void Init()
    {
        PushMenu("PrizePortalMenu");
    }
}
