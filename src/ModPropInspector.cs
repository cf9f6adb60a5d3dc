/*
 * Draws the prop inspector by naming each ModProp member together with its owner type, value type
 * and label, rather than by reflected name alone.
 */
using UnityEngine;
using ModSystem;

public class ModPropInspector : ModInspector
{
    public void OnInspector( ModReflectedType component )
    {
        ModProp cast = ( ModProp )component.GetTarget();

        ModEditorGui.DrawValue( cast, "prop", typeof( ModProp ), typeof( Prop ), "Prop" );

        // Tint Color is offered only while IsUsingCustomMaterials returns false, so it disappears
        // once custom materials are in use.
        if ( !cast.IsUsingCustomMaterials() )
        {
            ModEditorGui.DrawValue( cast, "tintColor", typeof( ModProp ), typeof( Color ), "Tint Color" );
        }

        ModEditorGui.DrawValue( cast, "collisionType", typeof( ModProp ), typeof( PropCollisionType ), "Collision Type" );

        ModEditorGui.DrawValue( cast, "shadowCastingMode", typeof( ModProp ), typeof( UnityEngine.Rendering.ShadowCastingMode ), "Shadow Casting mode" );

        ModEditorGui.DrawValue( cast, "customMaterials", typeof( ModProp ), typeof( Material[] ), "Custom Materials" );
    }
}
