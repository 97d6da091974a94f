namespace MyLife
{
    /// <summary>
    /// The activities menu (GameCanvas.Activities). Its buttons are wired in the scene: the outings,
    /// doctors and therapy panels, the bar, the super brain quiz and ending this life.
    /// </summary>
    public class ActivitiesPanel : Panel
    {
    }
}
