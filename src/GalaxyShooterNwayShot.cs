/// <summary>
/// The player's gun shot.
/// </summary>
public class GalaxyShooterNwayShot : UbhNwayShot
{
}
