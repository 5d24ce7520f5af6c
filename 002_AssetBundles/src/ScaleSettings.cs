// A pulse that ComponentWrapper queues while another one is pending.
public struct ScaleSettings
{
	public float Tolerance;
	public int Count;
}
