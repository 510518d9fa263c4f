using UnityEngine;

public class ShaderRefreshHack : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Renderer.materials returns per-object material instances, so shared materials are not
        // changed.
        Material[] mats = GetComponent<Renderer>().materials;

        foreach (Material m in mats)
        {
            //grab the name of the shader assigned to the material and find it in the project.
            string sn = m.shader.name;
            // Looks the shader up again by its name so the material points at the project's own
            // shader.
            Shader s = Shader.Find(sn);
            //if we find the shader in our project, reassign so the actual shader gets passed to the platform at upload time.
            if (s != null)
            {
                // Reassigning makes the real shader asset ship with the upload instead of the one
                // the material held.
                m.shader = s;
                Debug.Log("Shader refreshed: " + m.shader.name);
            }
            else
            {
                Debug.LogWarning("unable to refresh shader: " + sn + " in material " + m.name);
            }

        }
    }


}
