/// <summary>
/// The loading overlay, shown between UIEvent.StartSimpleLoading and FinishSimpleLoading.
/// </summary>
public class LoadingUI : UIWindow
{
    void OnEnable()
    {
        UIEvent.StartSimpleLoadingE += Activate;
        UIEvent.FinishSimpleLoadingE += Deactivate;
    }

    void OnDisable()
    {
        UIEvent.StartSimpleLoadingE -= Activate;
        UIEvent.FinishSimpleLoadingE -= Deactivate;
    }
}
