/*
 * Rebinds a material to the shader that Shader.Find returns for the same shader name. If no such
 * shader exists, the material keeps its shader and an error is logged.
 */
using UnityEngine;

public static class AssetBundleMaterialsFix
{
    public static void Fix(AssetBundle bundle)
    {
    }

    private static void FixMaterial(Material m)
    {
        if (m != null)
        {
            Shader fixedShader = Shader.Find(m.shader.name);
            if (fixedShader != null)
            {
                m.shader = fixedShader;
            }
            else
            {
                Debug.LogError("Cant find shader: " + m.shader.name);
            }
        }
    }
}
