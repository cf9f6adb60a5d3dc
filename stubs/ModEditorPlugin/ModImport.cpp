// Stand-in for the game's native editor plugin: the OBJ loading exports that src/ModImport.cs imports, doing the real work with tinyobjloader (Debian's libtinyobjloader-dev).
#include "ModEditorPlugin.h"

#include <tiny_obj_loader.h>

#include <memory>
#include <sstream>
#include <string>
#include <vector>

static_assert(sizeof(tinyobj::real_t) == sizeof(float), "the plugin hands tinyobjloader's floats straight to Vector3/Vector2 arrays");

namespace
{
    struct ObjData
    {
        tinyobj::attrib_t attrib;
        std::vector<tinyobj::shape_t> shapes;
        std::vector<tinyobj::material_t> materials;
    };

    // ModImport has no call that frees a handle: its caller reads everything back right after
    // LoadObjFile on the same thread. So each thread keeps its last loaded object, and the next
    // load on that thread (or the thread's end) releases it.
    thread_local std::unique_ptr<ObjData> t_current;

    ObjData* Lookup(void* pObj)
    {
        ObjData* data = t_current.get();
        return (pObj != nullptr && pObj == data) ? data : nullptr;
    }

    const tinyobj::shape_t* LookupShape(void* pObj, int32_t shapeIndex)
    {
        ObjData* data = Lookup(pObj);
        if (data == nullptr || shapeIndex < 0 || (size_t)shapeIndex >= data->shapes.size())
            return nullptr;
        return &data->shapes[(size_t)shapeIndex];
    }

    // Copies whole elements of `width` floats, as many as the source holds.
    void CopyFloats(float* dest, const std::vector<tinyobj::real_t>& source, size_t width)
    {
        if (dest == nullptr)
            return;
        size_t count = (source.size() / width) * width;
        for (size_t i = 0; i < count; i++)
            dest[i] = (float)source[i];
    }
}

// objStr and materialStr are the text of the .obj file and of its .mtl file (may be empty).
MEP_EXPORT MepBool LoadObjFile(void** pObj, const char* objStr, const char* materialStr, MepObjAttributes* attributes)
{
    if (pObj != nullptr)
        *pObj = nullptr;
    if (attributes != nullptr)
        *attributes = MepObjAttributes();

    if (objStr == nullptr || pObj == nullptr || attributes == nullptr)
    {
        t_current.reset();
        return 0;
    }

    std::unique_ptr<ObjData> data(new ObjData());
    std::istringstream objStream{std::string(objStr)};
    std::istringstream mtlStream{std::string(materialStr != nullptr ? materialStr : "")};
    tinyobj::MaterialStreamReader materialReader(mtlStream);
    std::string warn;
    std::string err;

    bool ok = tinyobj::LoadObj(&data->attrib, &data->shapes, &data->materials, &warn, &err,
                               &objStream, &materialReader, true, true);
    if (!ok)
    {
        t_current.reset();
        return 0;
    }

    attributes->numVertices = (int32_t)data->attrib.vertices.size();
    attributes->numNormals = (int32_t)data->attrib.normals.size();
    attributes->numTexCoords = (int32_t)data->attrib.texcoords.size();
    attributes->shapes = (int32_t)data->shapes.size();

    // The new object is allocated before the previous one is released, so a stale handle never
    // equals the current one.
    t_current = std::move(data);
    *pObj = t_current.get();
    return 1;
}

// Each array is sized by the caller from the counts LoadObjFile reported, or null when empty.
// The arrays are filled in place: under .NET (unlike Unity's Mono, which pins them) arrays of
// structs come back only when the C# parameters are marked [In, Out].
MEP_EXPORT void GetObjAttributes(void* pObj, MepVector3* vertices, MepVector3* normals, MepVector2* texCoords)
{
    ObjData* data = Lookup(pObj);
    if (data == nullptr)
        return;
    CopyFloats((float*)vertices, data->attrib.vertices, 3);
    CopyFloats((float*)normals, data->attrib.normals, 3);
    CopyFloats((float*)texCoords, data->attrib.texcoords, 2);
}

MEP_EXPORT void GetShapeAttributes(void* pObj, int32_t shapeIndex, MepShapeAttributes* attributes)
{
    if (attributes == nullptr)
        return;
    *attributes = MepShapeAttributes();
    const tinyobj::shape_t* shape = LookupShape(pObj, shapeIndex);
    if (shape == nullptr)
        return;
    attributes->numIndices = (int32_t)shape->mesh.indices.size();
    attributes->numMatIDs = (int32_t)shape->mesh.material_ids.size();
}

// indices gets one entry per triangle corner, matIDs one material id per triangle (-1 for none).
MEP_EXPORT void GetShapeData(void* pObj, int32_t shapeIndex, MepObjIndex* indices, int32_t* matIDs)
{
    const tinyobj::shape_t* shape = LookupShape(pObj, shapeIndex);
    if (shape == nullptr)
        return;
    if (indices != nullptr)
    {
        for (size_t i = 0; i < shape->mesh.indices.size(); i++)
        {
            const tinyobj::index_t& index = shape->mesh.indices[i];
            indices[i].vertexIndex = index.vertex_index;
            indices[i].normalIndex = index.normal_index;
            indices[i].texCoordIndex = index.texcoord_index;
        }
    }
    if (matIDs != nullptr)
    {
        for (size_t i = 0; i < shape->mesh.material_ids.size(); i++)
            matIDs[i] = shape->mesh.material_ids[i];
    }
}
