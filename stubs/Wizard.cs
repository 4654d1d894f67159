// Stand-in for the wizard of the maker's client library (WcfRawDataReaderClient), which can't be
// had here: the page contract that BrukerFolderSelector implements and a plain wizard form.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WcfRawDataReaderClient
{
    public enum WizardDirection
    {
        Next,
        Back
    }

    public interface IWizardPage
    {
        UserControl PageControl { get; }
        string Title { get; }
        string Subtitle { get; }
        bool CanContinue { get; }
        bool IsRelevant { get; }
        bool Deactivate(WizardDirection direction);
        void Activate(WizardDirection direction);
        event EventHandler ValuesChanged;
    }

    /// <summary>
    /// Shows the relevant pages one at a time; Finish on the last page closes with DialogResult.OK.
    /// </summary>
    public class WizardForm : Form
    {
        public WizardForm(string caption, params IWizardPage[] pages)
        {
            this.pages = pages;
            Text = caption;
            Size = new Size(640, 560);
            titleLabel.Font = new Font(Font, FontStyle.Bold);
            var header = new Panel { Dock = DockStyle.Top, Height = 44 };
            titleLabel.Dock = subtitleLabel.Dock = DockStyle.Top;
            header.Controls.Add(subtitleLabel);
            header.Controls.Add(titleLabel);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            backButton.Text = "< Back";
            buttons.Controls.AddRange(new Control[] { cancelButton, nextButton, backButton });
            pagePanel.Dock = DockStyle.Fill;
            Controls.AddRange(new Control[] { pagePanel, header, buttons });
            CancelButton = cancelButton;
            backButton.Click += delegate { Go(WizardDirection.Back); };
            nextButton.Click += delegate { Go(WizardDirection.Next); };
            foreach (var page in pages)
            {
                page.ValuesChanged += delegate { UpdateButtons(); };
            }
            Go(WizardDirection.Next);
        }

        private void Go(WizardDirection direction)
        {
            if (current >= 0 && !pages[current].Deactivate(direction))
            {
                return;
            }
            var index = Relevant(direction);
            if (index < 0)
            {
                DialogResult = DialogResult.OK;
                return;
            }
            current = index;
            var page = pages[current];
            titleLabel.Text = page.Title;
            subtitleLabel.Text = page.Subtitle;
            page.PageControl.Dock = DockStyle.Fill;
            pagePanel.Controls.Clear();
            pagePanel.Controls.Add(page.PageControl);
            page.Activate(direction);
            UpdateButtons();
        }

        private int Relevant(WizardDirection direction)
        {
            var step = direction == WizardDirection.Next ? 1 : -1;
            for (var i = current + step; i >= 0 && i < pages.Length; i += step)
            {
                if (pages[i].IsRelevant)
                {
                    return i;
                }
            }
            return -1;
        }

        private void UpdateButtons()
        {
            backButton.Enabled = Relevant(WizardDirection.Back) >= 0;
            nextButton.Text = Relevant(WizardDirection.Next) >= 0 ? "Next >" : "Finish";
            nextButton.Enabled = pages[current].CanContinue;
        }

        private readonly IWizardPage[] pages;
        private readonly Label titleLabel = new Label();
        private readonly Label subtitleLabel = new Label();
        private readonly Panel pagePanel = new Panel();
        private readonly Button backButton = new Button();
        private readonly Button nextButton = new Button();
        private readonly Button cancelButton = new Button();
        private int current = -1;
    }
}
