/*
 * Adds an attached CurrentPage property to a Frame. Setting the property resolves the string
 * against the process working directory and navigates the Frame to that file. Any failure is
 * written to the console and the Frame keeps its current page. The attached Html property shows a
 * non-empty markup string in a WebBrowser.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace SensorExpertGUI.Reusables
{
    public class WebBrowserNavigator
    {
        public static readonly DependencyProperty CurrentPageProperty =
            DependencyProperty.RegisterAttached("CurrentPage",
                typeof(string),
                typeof(WebBrowserNavigator),
                new PropertyMetadata(OnCurrentPageChanged));


        public static string GetCurrentPage(DependencyObject dependencyObject)
        {
            //Get the DependencyProperty value
            return (string)dependencyObject.GetValue(CurrentPageProperty);
        }

        public static void SetCurrentPage(DependencyObject dependencyObject, string currentpage)
        {
            //Set the DependencyProperty value
            dependencyObject.SetValue(CurrentPageProperty, currentpage);
        }

        public static readonly DependencyProperty HtmlProperty =
            DependencyProperty.RegisterAttached("Html",
                typeof(string),
                typeof(WebBrowserNavigator),
                new PropertyMetadata(OnHtmlChanged));

        public static string GetHtml(DependencyObject dependencyObject)
        {
            return (string)dependencyObject.GetValue(HtmlProperty);
        }

        public static void SetHtml(DependencyObject dependencyObject, string html)
        {
            dependencyObject.SetValue(HtmlProperty, html);
        }

        private static void OnHtmlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            string html = (string)e.NewValue;
            if (!string.IsNullOrEmpty(html))
            {
                ((WebBrowser)d).NavigateToString(html);
            }
        }

        /// <summary>
        /// Runs only when the value actually changes, so assigning the same page again does not
        /// reload it. The target must be a Frame, and the cast sits outside the try, so its failure
        /// is not caught here.
        /// </summary>
        private static void OnCurrentPageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Frame frame = (Frame)d;

            try
            {
                // A relative value such as Help\index.html is appended to the working directory.
                // Path.Combine returns an absolute value unchanged. A null value throws and is
                // caught below, and an empty value leaves the Frame on its current page.
                Uri currentPage = new Uri(Path.Combine(Directory.GetCurrentDirectory(), ((string)e.NewValue)));
                if ((string)e.NewValue != string.Empty)
                {
                    frame.Navigate(currentPage);
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine("Problem in Navigation " + ex.Message);
            }
        }
    }
}
