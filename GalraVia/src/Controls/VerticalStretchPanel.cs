/*
 * Stacks children top to bottom and splits the available height among them, either in equal shares
 * or in proportion to each child's natural height. MeasureOverride fills finalHeights with one
 * slot height per child, and ArrangeOverride reads those slots back, so the two passes share that
 * dictionary. Proportional mode first measures every child in unbounded space to collect its
 * natural height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GalraVia.Wpf.Controls
{
    public class VerticalStretchPanel : Panel
    {
        /// <summary>
        /// Plain CLR property: changing it does not invalidate layout, so the new mode takes effect
        /// only at the next measure pass.
        /// </summary>
        public bool UseProportionalSizing { get; set; }

        private Dictionary<UIElement, double> originalHeights;
        private double totalOriginalHeights;
        private Dictionary<UIElement, double> finalHeights;

        public VerticalStretchPanel()
            : base()
        {
            originalHeights = new Dictionary<UIElement, double>();
            finalHeights = new Dictionary<UIElement, double>();

        }

        protected override Size MeasureOverride(Size availableSize)
        {
            Size netSize = new Size(0, 0);

            // Cleared on each pass because Add throws on a duplicate key when a child is measured
            // again.
            finalHeights.Clear();

            if (UseProportionalSizing)
            {
                MeasureOriginalHeights();
            }


            foreach (UIElement element in this.Children)
            {
                if (UseProportionalSizing == false)
                {
                    CalculateUnifiedHeight(element, availableSize.Height);
                }
                else
                {
                    CalculateProportionalHeight(element, availableSize.Height);
                }

                if (finalHeights.ContainsKey(element) == false)
                {
                    throw new Exception("An element has not been measured correctly!");
                }

                // The panel's height is the sum of the desired heights, not the slot heights, so a
                // child that wants less than its slot shrinks the request.
                element.Measure(new Size(availableSize.Width, finalHeights[element]));

                if (element.DesiredSize.Width > netSize.Width)
                {
                    netSize.Width = element.DesiredSize.Width;
                }

                netSize.Height = netSize.Height + element.DesiredSize.Height;
            }

            return netSize;
        }


        private void MeasureOriginalHeights()
        {
            totalOriginalHeights = 0;
            originalHeights.Clear();

            foreach (UIElement element in this.Children)
            {
                double height = double.PositiveInfinity;
                element.Measure(new Size(height, height));
                originalHeights.Add(element, element.DesiredSize.Height);
                totalOriginalHeights += element.DesiredSize.Height; ;
            }
        }

        private void CalculateProportionalHeight(UIElement element, double availableHeight)
        {
            if (originalHeights.ContainsKey(element) == false)
            {
                throw new Exception("Call \"MeasureOriginalWidths()\" before calculating proportional!");
            }

            // For example, natural heights 20 and 40 in 300 px give slots of 100 and 200; if every
            // natural height is 0, each child gets 1/count.
            double proportion = totalOriginalHeights > 0 ? originalHeights[element] / totalOriginalHeights : 1.0 / this.Children.Count;
            // An infinite available height stays infinite here, and ArrangeOverride then falls
            // back to the child's desired height.
            finalHeights.Add(element, double.IsInfinity(availableHeight) ? availableHeight : proportion * availableHeight);
        }


        private void CalculateUnifiedHeight(UIElement element, double availableHeight)
        {
            // For example, 300 px shared by 3 children gives 100 each; with no children this is
            // never called, so it never divides by zero.
            finalHeights.Add(element, availableHeight / this.Children.Count);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            double totalHeights = 0;
            foreach (UIElement element in this.Children)
            {
                // The indexer throws if a child has no entry from the last measure pass.
                double height = finalHeights[element];
                if (double.IsInfinity(height))
                {
                    height = element.DesiredSize.Height;
                }
                element.Arrange(new Rect(0, totalHeights, finalSize.Width, height));
                totalHeights += height;
            }
            return finalSize;
        }
    }

}
