/*
 * A ComboBox that lets SelectionChanged reach ordinary listeners only after a click or Enter while
 * the drop-down is open. The mouse and key preview handlers set the IsSelected flag, and
 * OnSelectionChanged reads it. It also hooks the template's editable text box so the caret follows
 * selected text.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace Catalogue.CustomControll
{
    public class CustomComboBox : ComboBox
    {
        /// <summary>
        /// Stands in until OnApplyTemplate finds PART_EditableTextBox, so the mouse handler can
        /// clear Text before a template is applied.
        /// </summary>
        private TextBox __textBox = new TextBox();

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            var part_editableTextBox = this.GetTemplateChild("PART_EditableTextBox");
            if (part_editableTextBox != null)
            {
                this.__textBox = (TextBox)part_editableTextBox;
                this.__textBox.SelectionChanged += new RoutedEventHandler(OnDropSelectionChanged);
                
            }
        }


        private int caretPosition;
        private bool IsSelected;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // Handled is set before base runs, so when IsSelected is false, listeners that skip
            // handled events see nothing.
            e.Handled = !this.IsSelected;
            base.OnSelectionChanged(e);
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (IsDropDownOpen)
                IsSelected = true;
            else
                this.__textBox.Text = "";
            base.OnPreviewMouseLeftButtonDown(e);
            
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (IsDropDownOpen && e.Key == Key.Return)
            {
                this.IsSelected = true;
                this.RaiseEvent(new SelectionChangedEventArgs(ComboBox.SelectionChangedEvent, new List<ComboBoxItem> { this.Items.Count > 0 ? this.Items[0] as ComboBoxItem : null }, new List<ComboBoxItem> { this.SelectedItem as ComboBoxItem }));                
            }
            else
                this.IsSelected = false;

            base.OnPreviewKeyDown(e);
        }

        private void OnDropSelectionChanged(object sender, RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            // With the drop-down open, the caret moves to the selection length; for example, three
            // selected characters put it at index 3.
            if (IsDropDownOpen && textBox.SelectionLength > 0)
            {
                caretPosition = textBox.SelectionLength;
                textBox.CaretIndex = caretPosition;
            }
            else
            {
                if(textBox.SelectionLength == 0 && textBox.CaretIndex != 0)
                caretPosition = textBox.CaretIndex;
            }

            base.OnDropDownOpened(e);
        }

    }
}
