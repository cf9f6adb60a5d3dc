/*
 * Reads position, rotation and scale back out of a transform matrix and logs all three. Position
 * is the translation column, and rotation is rebuilt with the Z basis column as forward and the Y
 * column as up.
 */
using UnityEngine;

public static class Matrix4x4Extensions
{
    public static Vector3 GetPosition( this Matrix4x4 mat )
    {
        return new Vector3( mat.m03, mat.m13, mat.m23 );
    }

    public static Quaternion GetRotation( this Matrix4x4 mat )
    {
        Vector3 forward = new Vector3( mat.m02, mat.m12, mat.m22 );
        Vector3 upwards = new Vector3( mat.m01, mat.m11, mat.m21 );
        return Quaternion.LookRotation( forward, upwards );
    }

    public static Vector3 GetLossyScale( this Matrix4x4 mat )
    {
        var scaleX = mat.GetColumn( 0 ).magnitude;
        var scaleY = mat.GetColumn( 1 ).magnitude;
        var scaleZ = mat.GetColumn( 2 ).magnitude;
        var scale  = new Vector3( scaleX, scaleY, scaleZ );

        // If the cross product of the X and Y columns points away from the Z column, the basis is
        // mirrored and the negative sign is put on X. Unity's Vector3 inequality compares
        // approximately, so small rounding does not trigger the flip.
        if ( Vector3.Cross( mat.GetColumn( 0 ), mat.GetColumn( 1 ) ).normalized != (Vector3) mat.GetColumn( 2 ).normalized )
            scale.x *= -1;

        return scale;
    }

    public static void Log( this Matrix4x4 mat )
    {
        Vector3    pos   = GetPosition( mat );
        Quaternion rot   = GetRotation( mat );
        Vector3    scale = GetLossyScale( mat );

        Debug.LogError( $"Mat4x4 : pos={pos.ToString( "F12" )}, rot={rot.eulerAngles.ToString( "F12" )}, scale={scale}" );
    }
}
