/*
 * Holds minimum hardware requirements as an asset. A device passes only when each of its four
 * reported specs meets or exceeds the matching field.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "AndroidGraphicsBucket", order = 1)]
[System.Serializable]
public class AndroidGraphicsBucket : ScriptableObject
{
    public int GraphicsMemorySize;
    public int SystemMemorySize;
    public int ProcessorCount;
    public int ShaderLevel;

    public bool CanThisDeviceHandle()
    {
        // The fields are lower bounds compared with >=, so a value equal to the requirement
        // passes.
        return UnityEngine.SystemInfo.graphicsMemorySize >= GraphicsMemorySize &&
            UnityEngine.SystemInfo.systemMemorySize >= SystemMemorySize &&
            UnityEngine.SystemInfo.processorCount >= ProcessorCount &&
            UnityEngine.SystemInfo.graphicsShaderLevel >= ShaderLevel;
    }
}
