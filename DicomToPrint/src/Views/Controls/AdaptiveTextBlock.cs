/*
 * Renders a message into the template's text block as runs: an optional bold prefix, a plain
 * space, then the text. A change to any of the four dependency properties rebuilds the runs, and
 * so does applying the template. Until the template part has been found, every rebuild is skipped.
 * An explicit Prefix wins; otherwise the prefix comes from a resource key looked up by Stage.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DicomToPrint.ViewModels;

namespace DicomToPrint.Views.Controls
{
    /// <summary>
    /// The template must supply a TextBlock named PART_Text, or nothing is shown.
    /// </summary>
    [TemplatePart(Name = PartText, Type = typeof(TextBlock))]
    public class AdaptiveTextBlock : Control
    {
        private const string PartText           = "PART_Text";
        /// <summary>
        /// Stays null until OnApplyTemplate finds the template part.
        /// </summary>
        private TextBlock    _textBlock;

        /// <summary>
        /// Only these three stages have a default prefix; any other stage, such as the default
        /// Idle, gets none.
        /// </summary>
        private static readonly IReadOnlyDictionary<ProcessingStage, string> DefaultPrefixResourceKeys = new Dictionary<ProcessingStage, string>
        {
            { ProcessingStage.Error,   "Severity.Prefix.Error"   },
            { ProcessingStage.Warning, "Severity.Prefix.Warning" },
            { ProcessingStage.Success, "Severity.Prefix.Success" }
        };

        /// <summary>
        /// A null Prefix means the stage default is used, while an explicit empty string hides the
        /// prefix, because the ?? fallback only replaces null.
        /// </summary>
        public static readonly DependencyProperty PrefixProperty = DependencyProperty.Register(nameof(Prefix),
            typeof(string), typeof(AdaptiveTextBlock), new PropertyMetadata(null, OnInlineContentChanged));

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string),
            typeof(AdaptiveTextBlock), new PropertyMetadata(string.Empty, OnInlineContentChanged));

        public static readonly DependencyProperty StageProperty = DependencyProperty.Register(nameof(Stage), typeof(ProcessingStage),
            typeof(AdaptiveTextBlock), new PropertyMetadata(ProcessingStage.Idle, OnInlineContentChanged));

        public static readonly DependencyProperty ShowPrefixProperty = DependencyProperty.Register(nameof(ShowPrefix), typeof(bool),
            typeof(AdaptiveTextBlock), new PropertyMetadata(true, OnInlineContentChanged));

        static AdaptiveTextBlock()
        {
            // Points the control at its default style for its own type, which is where the
            // PART_Text template has to come from.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AdaptiveTextBlock),
                new FrameworkPropertyMetadata(typeof(AdaptiveTextBlock)));
        }

        public string Prefix
        {
            get => (string)GetValue(PrefixProperty);
            set => SetValue(PrefixProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public ProcessingStage Stage
        {
            get => (ProcessingStage)GetValue(StageProperty);
            set => SetValue(StageProperty, value);
        }

        public bool ShowPrefix
        {
            get => (bool)GetValue(ShowPrefixProperty);
            set => SetValue(ShowPrefixProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The as cast leaves the field null if the part is missing or is not a TextBlock.
            _textBlock = GetTemplateChild(PartText) as TextBlock;

            UpdateInlines();
        }

        private static void OnInlineContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((AdaptiveTextBlock)d).UpdateInlines();
        }

        private void UpdateInlines()
        {
            if (_textBlock == null)
                return;

            // Clearing first stops repeated property changes from piling up runs; empty Text
            // leaves the block blank, prefix included.
            _textBlock.Inlines.Clear();

            if (string.IsNullOrEmpty(Text))
            {
                return;
            }

            var prefix = Prefix ?? GetDefaultPrefix(Stage);

            if (ShowPrefix && !string.IsNullOrEmpty(prefix))
            {
                _textBlock.Inlines.Add(new Run(prefix)
                {
                    FontWeight = FontWeights.Bold
                });

                // The space is a separate run so it is not bold.
                _textBlock.Inlines.Add(new Run(" "));
            }

            _textBlock.Inlines.Add(new Run(Text));
        }

        private string GetDefaultPrefix(ProcessingStage stage)
        {
            if (DefaultPrefixResourceKeys.TryGetValue(stage, out string resourceKey))
            {
                // If the key finds no resource, or the resource is not a string, the key text
                // itself is shown as the prefix.
                return TryFindResource(resourceKey) as string ?? resourceKey;
            }

            return null;
        }
    }
}
