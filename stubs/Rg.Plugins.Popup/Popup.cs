// Stand-in for Rg.Plugins.Popup (popup pages shown over the current page). There is no renderer:
// the popup stack is kept here, each page is told it appears or disappears as a renderer would,
// and each push and pop is printed. The animation is held but not played.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public ScaleAnimation Animation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Animations
{
    public enum MoveAnimationOptions
    {
        Center,
        Left,
        Right,
        Top,
        Bottom
    }

    public class ScaleAnimation
    {
        public uint DurationIn { get; set; }
        public Easing EasingIn { get; set; }
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; }
        public double ScaleOut { get; set; }
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        private static readonly List<PopupPage> Stack = new List<PopupPage>();

        /// <summary>The popups now shown, the last one on top.</summary>
        public static IReadOnlyList<PopupPage> PopupStack
        {
            get { lock (Stack) return Stack.ToArray(); }
        }

        public static Task PushAsync(PopupPage page)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            lock (Stack)
            {
                if (Stack.Contains(page))
                    throw new InvalidOperationException("The page has been pushed already.");
                Stack.Add(page);
            }
            Console.WriteLine("[Popup] shown: " + page.GetType().Name);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public static Task PopAsync()
        {
            PopupPage page;
            lock (Stack)
            {
                if (Stack.Count == 0)
                    throw new InvalidOperationException("No page in the popup stack.");
                page = Stack[Stack.Count - 1];
                Stack.RemoveAt(Stack.Count - 1);
            }
            page.SendDisappearing();
            Console.WriteLine("[Popup] closed: " + page.GetType().Name);
            return Task.CompletedTask;
        }
    }
}
