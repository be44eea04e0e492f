// Stand-in for EZ GUI's UIPanel: a panel with the base panel's transitions.
public class UIPanel : UIPanelBase
{
}
