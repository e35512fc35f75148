/// <summary>
/// Scale of the gallery's sizes against its design size. The UIRoot already scales NGUI units to
/// the screen, so sizes given in UI units keep a scale of 1.
/// </summary>
public static class ScaleController
{
	public static float scaleAuto = 1f;
}
