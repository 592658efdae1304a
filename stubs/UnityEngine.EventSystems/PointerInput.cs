// Stand-in-only input (no Unity counterpart; used by the start program and tests in place of a finger): Click taps a
// UI object as the EventSystem would, Type types into an InputField.
// Click(go): when go is active in the hierarchy and a raycast would hit it (no disabled GraphicRaycaster above it, no
// canvas drawn over that one that blocks rays: see Covered; if it holds Graphics, one is enabled and a raycast target; a
// placeholder with no Graphic counts as hit), the click goes, as in Unity, to the nearest object from go upwards that
// has an enabled IPointerClickHandler, and to every such handler on it (Button invokes onClick, Toggle flips isOn,
// EventTrigger gets OnPointerClick). Returns whether a handler got it.
// Type(go, text): the player's typing into the InputField on go, ended (its onValueChanged, then onEndEdit).
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class PointerInput
    {
        public static bool Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy || !IsHit(go)) return false;
            for (var t = go.transform; t != null; t = t.parent)
            {
                var handlers = new List<IPointerClickHandler>();
                foreach (var c in t.GetComponents<Component>())
                {
                    var behaviour = c as Behaviour;
                    if (c is IPointerClickHandler && (behaviour == null || behaviour.isActiveAndEnabled)) handlers.Add((IPointerClickHandler)c);
                }
                if (handlers.Count == 0) continue;
                var data = new PointerEventData(EventSystem.current);
                foreach (var handler in handlers)
                {
                    try { handler.OnPointerClick(data); }
                    catch (System.Exception e) { Debug.LogException(e); }   // as the EventSystem does
                }
                return true;
            }
            return false;
        }

        // Types text into the active, interactable InputField on go; returns whether it took the text.
        public static bool Type(GameObject go, string text)
        {
            var field = go == null ? null : go.GetComponent<InputField>();
            if (field == null || !field.isActiveAndEnabled || !field.interactable) return false;
            field.text = text;
            field.onEndEdit.Invoke(field.text);
            return true;
        }

        private static bool IsHit(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                var raycaster = t.GetComponent<GraphicRaycaster>();
                if (raycaster != null)
                {
                    if (!raycaster.enabled || Covered(t)) return false;
                    break;
                }
            }
            var graphics = go.GetComponents<Graphic>();
            if (graphics.Length == 0) return true;
            foreach (var graphic in graphics)
                if (graphic.isActiveAndEnabled && graphic.raycastTarget) return true;
            return false;
        }

        // As Unity draws nested canvases in hierarchy order: whether one drawn after the form's (under the same root) blocks
        // rays, its canvas and raycaster enabled and a raycast target Graphic on its root (a form's full-screen mask).
        private static bool Covered(Transform form)
        {
            var root = form;
            while (root.parent != null) root = root.parent;
            bool past = false;
            return Blocks(root, form, ref past);
        }

        private static bool Blocks(Transform t, Transform form, ref bool past)
        {
            var canvas = t.GetComponent<Canvas>();
            if (!t.gameObject.activeSelf || canvas != null && !canvas.enabled) return false;
            if (t == form) { past = true; return false; }
            var raycaster = t.GetComponent<GraphicRaycaster>();
            var graphic = t.GetComponent<Graphic>();
            if (past && raycaster != null && raycaster.enabled && graphic != null && graphic.enabled && graphic.raycastTarget) return true;
            for (int i = 0; i < t.childCount; i++)
                if (Blocks(t.GetChild(i), form, ref past)) return true;
            return false;
        }
    }
}
