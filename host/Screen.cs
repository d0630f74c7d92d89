using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// What a player sees: the active scene, the open popups and every active object, one a line,
    /// indented under its parent, with its text, its picture, the face of a face-up or discarded
    /// card, the back of another card when it has a picture, a slider's value, and [button] where
    /// it takes a tap.
    /// A button the game has slid below the screen is off screen, and so are the pages of a scroll
    /// snap other than the one it shows.
    /// A line starts with the object's path segment: its name, with "#N" when siblings share the
    /// name. A path is the segments joined by "/", from a root or any unique tail of it.
    /// </summary>
    public static class Tree
    {
        public static string Print()
        {
            var screen = new StringBuilder();
            screen.AppendLine("scene: " + SceneManager.GetActiveScene().name);
            var popups = Objects().Select(entry => entry.gameObject.GetComponent<SeganX.UIState>()).Where(popup => popup != null);
            screen.AppendLine("popups: " + string.Join(", ", popups.Select(popup => popup.GetType().Name)));
            foreach (var entry in Objects())
                screen.AppendLine(new string(' ', 2 * entry.path.Count(c => c == '/')) + entry.path.Substring(entry.path.LastIndexOf('/') + 1) + Describe(entry.gameObject));
            return screen.ToString();
        }

        public static GameObject Find(string path)
        {
            var found = Objects().Where(entry => entry.path == path || entry.path.EndsWith("/" + path)).ToList();
            if (found.Count == 1)
                return found[0].gameObject;
            if (found.Count == 0)
                throw new ArgumentException("nothing on screen at " + path);
            throw new ArgumentException(path + " is ambiguous: " + string.Join(", ", found.Select(entry => entry.path)));
        }

        private static string Describe(GameObject gameObject)
        {
            string description = "";
            string text = gameObject.GetComponent<TMP_Text>()?.text ?? gameObject.GetComponent<Text>()?.text;
            if (!string.IsNullOrEmpty(text))
                description += " \"" + text.Replace("\n", "\\n") + "\"";
            var image = gameObject.GetComponent<Image>();
            if (image != null && image.sprite != null)
                description += " (" + image.sprite.name + ")";
            var card = gameObject.GetComponent<CardPresenter>();
            if (card != null && card.card != null)
            {
                // A drawn card turns its face up as it lands on the discard pile.
                bool faceUp = card.card.IsFacedUp || card.transform.parent == card.GetComponentInParent<GamePresenter>()?.discardPile;
                var side = faceUp ? card.front : card.back;
                if (side.sprite != null)
                    description += (faceUp ? " card " : " back ") + side.sprite.name;
            }
            var slider = gameObject.GetComponent<Slider>();
            if (slider != null)
                description += " value " + slider.value.ToString(CultureInfo.InvariantCulture);
            var selectable = gameObject.GetComponent<Selectable>();
            if (selectable != null ? selectable.IsInteractable() : gameObject.GetComponent<IPointerClickHandler>() != null)
                description += " [button]";
            return description;
        }

        private static IEnumerable<(string path, GameObject gameObject)> Objects()
        {
            return Walk("", Headless.RootObjects.ToList());
        }

        private static bool OffScreen(GameObject gameObject)
        {
            if (gameObject.transform is RectTransform rect && rect.anchoredPosition.y < 0 && gameObject.GetComponent<Selectable>() != null)
                return true;
            var scroll = gameObject.transform.parent?.parent?.GetComponent<ScrollRect>();
            if (scroll == null || scroll.content != gameObject.transform.parent || scroll.GetComponent<UnityEngine.UI.Extensions.HorizontalScrollSnap>() == null || scroll.content.childCount < 2)
                return false;
            return gameObject.transform.GetSiblingIndex() != Mathf.RoundToInt(scroll.horizontalNormalizedPosition * (scroll.content.childCount - 1));
        }

        /// <summary>
        /// Namesakes are counted among all siblings, shown or not, so a path stays the same while
        /// its siblings come and go.
        /// </summary>
        private static IEnumerable<(string path, GameObject gameObject)> Walk(string parentPath, List<GameObject> siblings)
        {
            foreach (var gameObject in siblings.Where(sibling => sibling.activeSelf && !OffScreen(sibling)))
            {
                var namesakes = siblings.FindAll(sibling => sibling.name == gameObject.name);
                string path = parentPath + gameObject.name + (namesakes.Count > 1 ? "#" + (namesakes.IndexOf(gameObject) + 1) : "");
                yield return (path, gameObject);
                var children = new List<GameObject>();
                for (int i = 0; i < gameObject.transform.childCount; i++)
                    children.Add(gameObject.transform.GetChild(i).gameObject);
                foreach (var entry in Walk(path + "/", children))
                    yield return entry;
            }
        }
    }
}
