/// <summary>
/// Names the kinds of task an AI-driven character can be given, ending with NotAllowed.
/// </summary>
public enum AIMissionsType
{
	SearchForHide,
	MoveToTarget,
	TargetShoot,
	AimFromHide,
    Wait,
    Idle,
	NotAllowed
}
