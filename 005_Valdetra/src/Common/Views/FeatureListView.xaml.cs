/*
 * Window that shows the given feature names by binding to a FeatureListViewModel, handing over its
 * own Close method as the view model's close action.
 */
using Valdetra.QLM.ViewModels;
using System.Collections.Generic;
using System.Windows;

namespace Valdetra.Common.Views
{
    /// <summary>
    /// Interaction logic for FeatureListView.xaml
    /// </summary>
    public partial class FeatureListView : Window
    {
        public FeatureListView(List<string> features)
        {
            InitializeComponent();
            DataContext = new FeatureListViewModel(features, Close);
        }
    }
}
