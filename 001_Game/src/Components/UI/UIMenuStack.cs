/*
 * Forwards each menu stack change to a push, pop or general handler, and gives the first stacked
 * menu as the top one.
 */
using System.Linq;
using Ixtarex.Engine.UI.Controls;

namespace Game.Components.UI
{
    public partial class UIMenuStack<T>
    {
        /// <summary>
        /// Null when nothing is stacked.
        /// </summary>
        public T TopMenu => mStackedMenus.FirstOrDefault();

        private void OnMenuStackChanged(object sender, MenuStackEventArgs e)
        {
            switch (e.Change)
            {
                case MenuStackChange.Pushed:
                    OnMenuPushed((T)e.Menu);
                    break;
                case MenuStackChange.Popped:
                    OnMenuPopped();
                    break;
                default:
                    // Other changes pass a menu that is not a T on as null, while the push case
                    // casts and throws instead.
                    OnStackChanged(e.Menu as T);
                    break;
            }
        }
    }
}
