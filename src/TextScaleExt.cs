/*
 * Shrinks a text mesh uniformly when its text exceeds count characters; for example, 10 characters
 * with count 5 scale to 0.5.
 */
using UnityEngine;

public static class TextScaleExt {
    public static void SetTextScale(this tk2dTextMesh textMesh, int count)
    {
        if(textMesh.text.Length > count)
        {
            textMesh.transform.localScale = Vector3.one * ((float)count / textMesh.text.Length);
        }
        else
        {
            textMesh.transform.localScale = Vector3.one;
        }
    }
}
