/*
 * Defines serializable records kept in a ScriptableObject asset. Each HolderMeta holds a revert
 * type, an index path to a child, the materials under it and the text parameters. Each
 * MaterialHolder records a material index, name and shader, plus a list of named shader property
 * values, each with a type code and several value slots.
 */
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
public class HolderMeta
{

    public AssetRevertType type;

    /// <summary>
    /// index的路径
    /// </summary>
    public int[] childPath;

        

    /// <summary>
    /// holder下的所有material
    /// </summary>
    public List<MaterialHolder> matList;

    /// <summary>
    /// 文字的判定字段
    /// </summary>
    public List<string> paramList = new List<string>();

}



[System.Serializable]
public class MatPropertyInfo
{
    public string property;

    public int proType;

    public Color valueColor;

    public Vector4 valueVec4;

    public Vector2 valueVec2;

    public float valueFloat;
}

/// <summary>
/// holder结构
/// </summary>
[System.Serializable]
public class MaterialHolder 
{
    public int matIdx;

    public string name;

    public string shaderName;

    public List<MatPropertyInfo> properties = new List<MatPropertyInfo>();
}




public class AssetHolder:ScriptableObject
{

    // holder的设定变量
    public List<HolderMeta> holdList;


}
