/*
 * Bean contract returning a camera's world position and its right direction as Vector3 values.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.UICamera
{
    public interface IUICameraManger : IBean
    {
        Vector3 GetCameraPosition();
        Vector3 GetCameraRightDirection();
    }
}
