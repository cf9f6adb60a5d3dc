/// <summary>
/// The kinds of object that EditorSystem.AddGameObject creates from the GameObject menu.
/// </summary>
public enum ObjectType
{
    Empty,
    Cube,
    Sphere,
    Plane,
    DirectionalLight,
    PointLight,
    SpotLight,
    NewPrefab,
    NewPrefabInstance,
    Prop,
    Trigger,
    Item,
    ParticleSystem,
    Text,
    AudioSource,
    Logic,
    LineRenderer,
    FireWeapon,
    PlayerSpawn,
    BoardSpace
}
