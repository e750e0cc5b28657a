/*
 * Backs the configuration page; the constructor only loads its XAML components.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Extensions.DependencyInjection;
using OBS_ACTION.SERVICE.DbLocal;
using OBS_ACTION.SERVICE.IService;

namespace OBS_ACTION.UI.PageUI;

public partial class ConfigPage : Page
{
    public ConfigPage()
    {
        InitializeComponent();
    }
}
