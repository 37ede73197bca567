using UnityEngine;

//base class for our visual effects
public abstract class Vfx : MapWidget
{
    public abstract bool Blocking();
    public abstract void Hide();
    public abstract void ProcessFrame();
    public abstract void Show();

    public void Awake()
    {
        //nothing can see us until our trigger turns us on
        this.Hide();
    }

    /// <summary>
    /// All effects are drawn at z = -8.
    /// </summary>
    protected override float drawHeight { get { return -8; } }
}
