/*
 * Receives a named message together with its sending object and a string parameter, as CanvasView
 * implements.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace SylaRiaFramework
{
    public interface IRecieverMessage : IEventSystemHandler
    {
        void OnRecieve(string callFuncName, GameObject sender, string param);
    }
}
