/*
 * Builds a text snapshot of the screen, framed by "-- screen --" and "-- end --" lines. It starts
 * with the page names of scene.Stack joined by " > ". Then each active page gets a block of lines:
 * its animator states, visible texts outside buttons, input fields, buttons with their labels and
 * flags, and meters. Paths inside a block come from PathOf and are relative to the page.
 * Visibility comes from Hidden, which walks every parent looking for a CanvasGroup with alpha
 * zero.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What a player would see, as text: the page stack, and for each active page its animators'
/// states, texts, input fields, buttons and meters.
/// </summary>
public static class ScreenPrinter
{
    public static string Print(Scene scene)
    {
        var screen = new StringBuilder();
        screen.AppendLine("-- screen --");
        // The paused mark comes from Core.Instance.Paused and is added even when the stack is
        // empty.
        screen.AppendLine("stack: " + string.Join(" > ", scene.Stack.Select(p => p.name)) + (Core.Instance.Paused ? "  (paused)" : ""));
        // Covered pages that were deactivated are left out, so only pages a player could see get a
        // block.
        foreach (Page page in scene.Stack.Where(p => p.gameObject.activeInHierarchy))
        {
            Animator pageAnimator = page.GetComponent<Animator>();
            // The page's own animator state goes on its header line; the next loop excludes that
            // animator so it is not printed twice.
            screen.AppendLine("[" + page.name + "]" + (pageAnimator != null && pageAnimator.currentState != null ? " state " + pageAnimator.currentState : ""));
            foreach (Animator animator in page.GetComponentsInChildren<Animator>().Where(a => a != pageAnimator && a.currentState != null))
            {
                screen.AppendLine("  state " + PathOf(animator.transform, page) + ": " + animator.currentState);
            }
            // Texts inside a button are skipped here because they are printed as that button's
            // label, and empty texts are skipped altogether.
            foreach (Text text in page.GetComponentsInChildren<Text>().Where(t => t.text.Length > 0 && !InButton(t.transform, page) && !Hidden(t)))
            {
                screen.AppendLine("  text " + PathOf(text.transform, page) + ": " + text.text.Replace("\n", " / "));
            }
            foreach (InputField input in page.GetComponentsInChildren<InputField>().Where(i => !Hidden(i)))
            {
                screen.AppendLine("  input " + PathOf(input.transform, page) + ": " + input.text);
            }
            foreach (Button button in page.GetComponentsInChildren<Button>().Where(b => !Hidden(b)))
            {
                // A button reads as locked when an enabled Image named "Lock" sits on it or under
                // it.
                Image lockImage = button.GetComponentsInChildren<Image>().FirstOrDefault(i => i.name == "Lock" && i.enabled);
                screen.AppendLine("  button " + PathOf(button.transform, page) + ": " + Label(button)
                    + (button.IsInteractable() ? "" : " (disabled)") + (lockImage != null ? " (locked)" : ""));
            }
            foreach (Meter meter in page.GetComponentsInChildren<Meter>().Where(m => !Hidden(m)))
            {
                // The level is printed with two decimals, so 0.5 becomes "0.50".
                screen.AppendLine("  meter " + PathOf(meter.transform, page) + ": " + Level(meter).ToString("0.00"));
                FitnessMeter fitness = meter as FitnessMeter;
                if (fitness != null)
                {
                    Text[] levels = { fitness.Level0, fitness.Level1, fitness.Level2, fitness.Level3, fitness.Level4, fitness.Level5 };
                    // The lit level is the index of the first of the six texts whose color exactly
                    // equals EnabledColor, so a lit Level2 prints "2" and no match (-1) prints
                    // "none".
                    int lit = System.Array.FindIndex(levels, t => Same(t.color, fitness.EnabledColor));
                    screen.AppendLine("  fitness level: " + (lit < 0 ? "none" : lit.ToString()));
                }
            }
            HudPage hud = page as HudPage;
            if (hud != null && hud.ShipTracker.gameObject.activeInHierarchy)
            {
                // Only the x of the ship's anchored position is printed, rounded to a whole
                // number.
                screen.AppendLine("  ship tracker: " + hud.Ship.anchoredPosition.x.ToString("0"));
            }
        }
        screen.AppendLine("-- end --");
        return screen.ToString();
    }

    /// <summary>
    /// Prefixes parent names until top is reached, excluding top itself; for Page/Panel/Ok it
    /// returns "Panel/Ok", and if top is not an ancestor the path runs to the root.
    /// </summary>
    public static string PathOf(Transform t, Component top)
    {
        string path = t.name;
        for (Transform p = t.parent; p != null && p != top.transform; p = p.parent)
        {
            path = p.name + "/" + path;
        }
        return path;
    }

    public static string Label(Button button)
    {
        // Joins the labels with single spaces, giving an empty string when the button has none.
        return string.Join(" ", Labels(button));
    }

    /// <summary>
    /// The texts inside the button that are neither hidden nor inside a button of their own.
    /// </summary>
    public static string[] Labels(Button button)
    {
        return button.GetComponentsInChildren<Text>().Where(t => t.text.Length > 0 && !Hidden(t) && NGUITools.FindInParents<Button>(t.gameObject) == button).Select(t => t.text).ToArray();
    }

    static bool InButton(Transform t, Page page)
    {
        // Checks t itself and each parent, stopping before the page, so a Button on the page
        // object does not count.
        for (Transform p = t; p != null && p != page.transform; p = p.parent)
        {
            if (p.GetComponent<Button>() != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Whether a CanvasGroup on it or its parents has hidden it.
    /// </summary>
    static bool Hidden(Component c)
    {
        // The walk goes past the page up to the root, a disabled group is ignored, and only an
        // alpha of exactly zero hides, so a half-faded group still counts as visible.
        for (Transform t = c.transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && group.enabled && group.alpha == 0f)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A fill amount, or the indicator's height as a fraction of the meter's.
    /// </summary>
    static float Level(Meter meter)
    {
        if (meter is FillMeter)
        {
            return ((FillMeter)meter).FillImage.fillAmount;
        }
        // Any meter that is neither a FillMeter nor a RangeMeter is cast to FloatMeter.
        Transform indicator = meter is RangeMeter ? ((RangeMeter)meter).Indicator : ((FloatMeter)meter).Indicator;
        // For example, an indicator at y 50 in a meter 200 high gives 0.25.
        return indicator.localPosition.y / meter.GetComponent<RectTransform>().rect.height;
    }

    static bool Same(Color a, Color b)
    {
        // Compares all four channels, alpha included, with exact float equality.
        return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a;
    }
}
