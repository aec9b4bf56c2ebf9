using System.Windows;
using System.Windows.Data;

namespace LanriRen.QUALARO.Wpf.Internal
{
    /// <summary>
    /// Produces a new data context object. Because of the usage of the <see cref="System.Windows.Freezable"/> class, this
    /// object can be accessed from outside of its original visual tree.
    /// </summary>
    public class ExternalDataContext : Freezable
    {
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(object), typeof(ExternalDataContext));

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        public ExternalDataContext()
        {
            // An empty binding ties Data to the inherited data context, which a Freezable receives
            // even when placed in resources.
            BindingOperations.SetBinding(this, DataProperty, new Binding());
        }

        /// <summary>
        /// Freezable needs this factory to clone the object.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new ExternalDataContext();
        }
    }
}
