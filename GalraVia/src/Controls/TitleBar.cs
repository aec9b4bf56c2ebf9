/*
 * Extends ContentControl with extra bindable slots: left and right content beside the main
 * content, a busy flag, a user name and a version string. Each one is a plain dependency property
 * with a CLR wrapper and no callbacks, so it supports binding and styling but has no logic of its
 * own.
 */
using System;
using System.Windows;
using System.Windows.Controls;


namespace GalraVia.Wpf.Controls
{
    public class TitleBar : ContentControl

    {
        public static readonly DependencyProperty RightContentProperty = DependencyProperty.Register("RightContent",
            typeof(object), typeof(TitleBar));

        public static readonly DependencyProperty LeftContentProperty = DependencyProperty.Register("LeftContent",
            typeof(object), typeof(TitleBar));

        /// <summary>
        /// Registered without metadata, so IsBusy defaults to false and the string and object
        /// properties default to null.
        /// </summary>
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register("IsBusy", typeof(bool), typeof(TitleBar));
        /// <summary>
        /// The registered name and the wrapper must stay spelled the same, CurrrentUser as it
        /// stands, or bindings by name stop resolving.
        /// </summary>
        public static readonly DependencyProperty CurrrentUserProperty =
            DependencyProperty.Register("CurrrentUser", typeof(string), typeof(TitleBar));

        public static readonly DependencyProperty VersionProperty =
            DependencyProperty.Register("Version", typeof(string), typeof(TitleBar));

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }
        public string CurrrentUser
        {
            get { return (string)GetValue(CurrrentUserProperty); }
            set { SetValue(CurrrentUserProperty, value); }
        }
        public Object LeftContent
        {
            get { return GetValue(LeftContentProperty); }
            set { SetValue(LeftContentProperty, value); }
        }

        public Object RightContent
        {
            get { return GetValue(RightContentProperty); }
            set { SetValue(RightContentProperty, value); }
        }

        public string Version
        {
            get { return (string)GetValue(VersionProperty); }
            set { SetValue(VersionProperty, value); }
        }

    }
}
