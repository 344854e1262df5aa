/// <summary>
/// Supplies tooltip text as a string for the implementing object.
/// </summary>
public interface ITooltip
{
    string GetTooltip();
}
