/// <summary>
/// The probe's depth popup, which works as the drill's: the slider is the fuel spent and the depth.
/// </summary>
public class PopupProbe : PopupDrill
{
}
