/// <summary>
/// Runs a menu state machine whose first menu is PrizePortalMenu. Start registers a
/// PrizePortalMenuState carrying the constructor's ad placement, earn bounds and cap flag, plus a
/// Store state given "PrizePortalMenu", before calling base.Start. Values a constructor leaves
/// unset keep their defaults: empty placement, -1 bounds, no cap. Stop only defers to the base.
/// </summary>
public class PrizePortalMenuStateMachine : MenuStateMachine
{
    bool capPulls_ = false;
    string adPlacement_ = string.Empty;
    int minPPEarned_ = -1;
    int maxPPEarned_ = -1;

    public PrizePortalMenuStateMachine(string adPlacement, int minPPEarned, int maxPPEarned, bool capPulls = false) 
    { 
        adPlacement_ = adPlacement;
        minPPEarned_ = minPPEarned;
        maxPPEarned_ = maxPPEarned;
        capPulls_ = capPulls;        
    }

    public PrizePortalMenuStateMachine(int minPPEarned, bool capPulls = false) 
    { 
        minPPEarned_ = minPPEarned;
        capPulls_ = capPulls;        
    }

    public PrizePortalMenuStateMachine()
    {
    }

    public override void Start()
    {
        menuName = "PrizePortalMenu";

        menuStates.Add("PrizePortalMenu", new PrizePortalMenuState(adPlacement_, minPPEarned_, maxPPEarned_, capPulls_));
        menuStates.Add("Store", new StoreMenuState("PrizePortalMenu"));
        
        base.Start();
    }


    public override void Stop()
    {
        base.Stop();
    }    
}
