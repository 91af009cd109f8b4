/*
 * Shows an update message in a LinkLabel, turning each <a href=...>text</a> tag that IsLegitLink
 * accepts into clickable text. Clicking opens the address in the default browser, but only when it
 * is an absolute http or https URL. ParseLinkLabel copies plain characters one by one. For each
 * tag, ParseLink appends the link text and records its position and target in the label's Links
 * collection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Diagnostics;

namespace JalmeTro.AppServices
{
	public class UpdateMessageDialog : Form
	{
		private Button okButton;
		private Button cancelButton;
		private LinkLabel messageLabel;


		public UpdateMessageDialog(string _updateMessage)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			ParseLinkLabel(_updateMessage);
		}

		private void ParseLinkLabel(string _updateMessage)
		{
			StringBuilder _pureMessageBuilder = new StringBuilder();

			int index = 0;
			
			while(index < _updateMessage.Length) 
			{
				char currentChar = _updateMessage[index];
				
				if(currentChar!='<'||!IsLegitLink(_updateMessage.Substring(index)))
				{
					_pureMessageBuilder.Append(currentChar);
					index++;
				}
				else 
				{
					index += this.ParseLink(_updateMessage.Substring(index), _pureMessageBuilder);
				}
			}
			messageLabel.Text = _pureMessageBuilder.ToString();
			messageLabel.Refresh();
		}

		private bool IsLegitLink(string _message)
		{
			// need to verify this is a legitimate <A HREF= link
			Regex _legitLink = new Regex(@"^<a(\s+)href=(\S+)>(.*)</a>", RegexOptions.IgnoreCase);
			return _legitLink.IsMatch(_message);
		}
		
		/// <summary>
		/// Takes text starting at an accepted tag and returns how many characters it consumed, up
		/// to and including the first closing &lt;/a&gt;.
		/// </summary>
		private int ParseLink(string _message, StringBuilder _messageBuilder)
		{
			int hrefStartIndex = _message.ToLower().IndexOf("href=") + "href=".Length;
			int _closingBracket = _message.IndexOf('>');
			
			string _link = _message.Substring(hrefStartIndex, _closingBracket-hrefStartIndex);
			
			hrefStartIndex = _closingBracket + 1;
			int linkEndIndex = _message.ToLower().IndexOf("</a>");

			string _linkText = _message.Substring(hrefStartIndex, linkEndIndex - hrefStartIndex);
			
			// start index of the string in the label
			hrefStartIndex = _messageBuilder.Length;

			// add the link text to the label
			_messageBuilder.Append(_linkText);

			// associate the URL with the above linked text
			messageLabel.Links.Add(hrefStartIndex, _linkText.Length, _link);

			// return the number of additional characters in the raw text, so we can skip over these in our parsing
			return linkEndIndex + 4;
		}

		private void InitializeComponent()
		{
			this.messageLabel = new System.Windows.Forms.LinkLabel();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// messageLabel
			// 
			this.messageLabel.Font = new System.Drawing.Font("Trebuchet MS", 10F);
			this.messageLabel.Location = new System.Drawing.Point(12, 10);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new System.Drawing.Size(334, 64);
			this.messageLabel.TabIndex = 3;
			this.messageLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.messageLabel_LinkClicked);
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Font = new System.Drawing.Font("Trebuchet MS", 10F);
			this.okButton.Location = new System.Drawing.Point(131, 90);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(72, 24);
			this.okButton.TabIndex = 1;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.ok_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Font = new System.Drawing.Font("Trebuchet MS", 10F);
			this.cancelButton.Location = new System.Drawing.Point(211, 90);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 24);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.cancel_Click);
			// 
			// UpdateMessageDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(350, 120);
			this.ControlBox = false;
			this.Controls.Add(cancelButton);
			this.Controls.Add(okButton);
			this.Controls.Add(messageLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "UpdateMessageDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = (this.Owner == null) ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
			this.Text = "Update Message";
			this.ResumeLayout(false);

		}

		private void messageLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			messageLabel.Links[messageLabel.Links.IndexOf(e.Link)].Visited = true;
			string _updateLink = e.Link.LinkData as string;
			Uri _updateUri;
			if(_updateLink!=null && TryGetWebLink(_updateLink, out _updateUri))
			{
				Process.Start(_updateUri.AbsoluteUri);
			}
		}

		private static bool TryGetWebLink(string _link, out Uri _uri)
		{
			if(Uri.TryCreate(_link.Trim('"', '\''), UriKind.Absolute, out _uri)
				&& (_uri.Scheme == Uri.UriSchemeHttp || _uri.Scheme == Uri.UriSchemeHttps))
			{
				return true;
			}
			_uri = null;
			return false;
		}
		private void ok_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void cancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}
	}
}
