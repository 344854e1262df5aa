/// <summary>
/// Contract for objects a Player can interact with: report destruction via out, show or hide info.
/// </summary>
public interface IInteractable
{
    void Interact(Player player, out bool wasDestroyed);
    void ShowInfo();
    void HideInfo();
}
