/// <summary>
/// UI receiver told the UI root's horizontal scale when ST_UIManager creates or adjusts it.
/// </summary>
public interface ST_IUIBase
{
	void OnResolutionAdjustment(float iRate);
}
