/*
 * A WPF user control that sends a typed question to an IUltraHelp service and shows the reply's
 * text. Question, Answer and LongTaskVisible are dependency properties that the control's XAML can
 * bind to. On a click, the handler pushes the editor's text into Question and validates it. It
 * then shows the busy indicator while awaiting the answer and hides it again whether the call
 * succeeds or throws.
 */
using DevExpress.Xpf.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using GalleLin.ClientCommon;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces.ServerClient.Common;

namespace GalleLin.Ultra.UI;

public partial class UltraHelp : UserControl
{
    /// <summary>
    /// Defaults to Collapsed, so nothing shows as busy until a request starts.
    /// </summary>
    public static readonly DependencyProperty LongTaskVisibleProperty = DependencyProperty.Register(nameof(UltraHelp.LongTaskVisible), typeof(Visibility), typeof(UltraHelp), new PropertyMetadata(Visibility.Collapsed));

    public Visibility LongTaskVisible
    {
        get => (Visibility)GetValue(LongTaskVisibleProperty);
        set => SetValue(LongTaskVisibleProperty, value);
    }

    public static readonly DependencyProperty QuestionProperty = DependencyProperty.Register(nameof(UltraHelp.Question), typeof(string), typeof(UltraHelp), new PropertyMetadata(string.Empty));

    public string Question
    {
        get => (string)GetValue(QuestionProperty);
        set => SetValue(QuestionProperty, value);
    }

    public static readonly DependencyProperty AnswerProperty = DependencyProperty.Register(nameof(UltraHelp.Answer), typeof(string), typeof(UltraHelp), new PropertyMetadata(string.Empty));

    public string Answer
    {
        get => (string)GetValue(AnswerProperty);
        set => SetValue(AnswerProperty, value);
    }

    /// <summary>
    /// Comes from the constructor and is used for every question sent.
    /// </summary>
    private readonly IUltraHelp ultraHelp;

    public UltraHelp(IUltraHelp ultraHelp)
    {
        InitializeComponent();
        this.ultraHelp = ultraHelp;
    }

    private async void SendQuestion_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // Forcing the update here makes Question hold the editor's current text before it is
            // checked.
            var textBindingExpression = QuestionTextBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            textBindingExpression.UpdateSource();

            // Validation errors or blank text stop the request before the busy indicator appears.
            if (textBindingExpression.HasError || string.IsNullOrWhiteSpace(Question))
                return;

            LongTaskVisible = Visibility.Visible;

            var answer = await ultraHelp.GetAnswer(Question);

            Answer = answer.Text;

            LongTaskVisible = Visibility.Collapsed;
        }
        catch (Exception ex)
        {
            // Collapsing here as well keeps the indicator from staying visible after a failed
            // request.
            LongTaskVisible = Visibility.Collapsed;
            this.RequestErrorParce(ex);
        }
    }
}
