/*
 * Base page contract that exposes a Xamarin.Forms Page through BindablePage, plus a parameterless
 * asynchronous Initialize.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FoodSafety.Views.Interfaces
{
    public interface IView
    {
        Page BindablePage { get; }
        Task Initialize();
    }
}
