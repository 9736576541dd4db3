 
/// <summary>
/// Base type whose virtual Register, UnRegister and Update do nothing unless overridden.
/// </summary>
public class BasePushNotification {
    protected bool m_IsRegister;
    protected bool m_TokenSent;
	public BasePushNotification() {
	}
    
	public virtual void Register () {
	}
 
	public virtual void UnRegister () {
    }

	public virtual void Update () {
	}
}
