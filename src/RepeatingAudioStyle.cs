/// <summary>
/// Names two styles, Cumulative and VelocityDependent, with values 0 and 1.
/// </summary>
public enum RepeatingAudioStyle
{
	Cumulative,
	VelocityDependent
}
