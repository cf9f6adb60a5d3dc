/// <summary>
/// Area shapes, with Point as 0 and Sphere as 1.
/// </summary>
public enum WeaponAreaShape{
Point, Sphere}
