// Stand-in for the game's native editor plugin (ModEditorPlugin_Release / ModEditorPlugin): the types its exports take.
#pragma once

#include <stdint.h>

#define MEP_EXPORT extern "C" __attribute__((visibility("default")))

// C# bool without [MarshalAs] crosses as a 4-byte Win32 BOOL.
typedef int32_t MepBool;

// UnityEngine math types, laid out as the engine lays them out.
struct MepVector2 { float x, y; };
struct MepVector3 { float x, y, z; };
struct MepVector4 { float x, y, z, w; };
struct MepColor { float r, g, b, a; };
// Column-major: m00, m10, m20, m30, m01, ...
struct MepMatrix4x4 { float m[16]; };
struct MepGradientColorKey { MepColor color; float time; };
struct MepGradientAlphaKey { float alpha; float time; };

// src/NodeCanvas.cs ImRect.
struct MepImRect { MepVector2 Min; MepVector2 Max; };

// src/ImGuiTypes.cs ImGuiDisplayInfo (explicit offsets 0, 8, 16; 20 bytes).
struct MepDisplayInfo
{
    MepVector2 displaySize;
    MepVector2 displayFramebufferScale;
    float deltaTime;
};

// src/ImGuiTypes.cs ImGuiMouseInfo as the runtime marshals it: each bool becomes a 4-byte BOOL
// written at offsets 12, 13 and 14 in turn, so one byte per button survives and the native
// struct is 20 bytes.
struct MepMouseInfo
{
    MepVector2 mousePos;
    float mouseScrollDelta;
    uint8_t leftDown;
    uint8_t rightDown;
    uint8_t middleDown;
    uint8_t unused[5];
};

// src/ImGuiListClipper.cs (explicit offsets 0..16).
struct MepListClipper
{
    int32_t displayStart;
    int32_t displayEnd;
    int32_t itemCount;
    float itemsHeight;
    float startPosY;
};

// ModImport.cs ObjAttributes: counts of floats (3 per position and normal, 2 per UV) and the
// number of shapes.
struct MepObjAttributes
{
    int32_t numVertices;
    int32_t numNormals;
    int32_t numTexCoords;
    int32_t shapes;
};

// src/ShapeAttributes.cs.
struct MepShapeAttributes
{
    int32_t numIndices;
    int32_t numMatIDs;
};

// src/TinyObjIndex.cs.
struct MepObjIndex
{
    int32_t vertexIndex;
    int32_t normalIndex;
    int32_t texCoordIndex;
};

// Delegates handed over with [MarshalAs(FunctionPtr)].
typedef void (*MepDrawCallback)(int32_t value);
typedef void (*MepLogCallback)(const char* text);
typedef int32_t (*MepInputTextCallback)(void* data);
typedef void (*MepFileDialogCallback)(int32_t result, const char* path);

// nativefiledialog's nfdresult_t.
enum { MEP_NFD_ERROR = 0, MEP_NFD_OKAY = 1, MEP_NFD_CANCEL = 2 };
