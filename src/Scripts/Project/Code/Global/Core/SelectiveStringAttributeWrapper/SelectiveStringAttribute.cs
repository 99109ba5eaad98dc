/*
 * Unity PropertyAttribute that stores one tags-container name in a readonly field set once by the
 * constructor.
 */
using UnityEngine;

public class SelectiveStringAttribute : PropertyAttribute
{
    public readonly string ValidTagsContainerName;
    
    public SelectiveStringAttribute(string tagsContainerName)
    {
        ValidTagsContainerName = tagsContainerName;
    }
}
