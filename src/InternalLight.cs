// The light kinds the editor's light components use are the engine's own LightType values
// (ModLight.type is a LightType); InternalLight names them.
global using InternalLight = UnityEngine.LightType;
