namespace Pentium4emulator
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.editor = new System.Windows.Forms.TextBox();
            this.runButton = new System.Windows.Forms.Button();
            this.registerList = new System.Windows.Forms.ListView();
            this.registerColumn = new System.Windows.Forms.ColumnHeader();
            this.valueColumn = new System.Windows.Forms.ColumnHeader();
            this.inputLabel = new System.Windows.Forms.Label();
            this.inputBox = new System.Windows.Forms.TextBox();
            this.outputLabel = new System.Windows.Forms.Label();
            this.outputBox = new System.Windows.Forms.TextBox();
            this.errorList = new System.Windows.Forms.ListView();
            this.typeColumn = new System.Windows.Forms.ColumnHeader();
            this.lineColumn = new System.Windows.Forms.ColumnHeader();
            this.descriptionColumn = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            //
            // editor
            //
            this.editor.AcceptsTab = true;
            this.editor.Font = new System.Drawing.Font("Courier New", 10F);
            this.editor.Location = new System.Drawing.Point(12, 12);
            this.editor.Multiline = true;
            this.editor.Name = "editor";
            this.editor.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.editor.Size = new System.Drawing.Size(420, 400);
            this.editor.TabIndex = 0;
            this.editor.WordWrap = false;
            //
            // runButton
            //
            this.runButton.Location = new System.Drawing.Point(12, 418);
            this.runButton.Name = "runButton";
            this.runButton.Size = new System.Drawing.Size(75, 23);
            this.runButton.TabIndex = 1;
            this.runButton.Text = "Run";
            this.runButton.Click += new System.EventHandler(this.runButton_Click);
            //
            // registerList
            //
            this.registerList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.registerColumn,
            this.valueColumn});
            this.registerList.Location = new System.Drawing.Point(444, 12);
            this.registerList.Name = "registerList";
            this.registerList.Size = new System.Drawing.Size(200, 220);
            this.registerList.TabIndex = 2;
            this.registerList.View = System.Windows.Forms.View.Details;
            //
            // registerColumn
            //
            this.registerColumn.Text = "Register";
            this.registerColumn.Width = 70;
            //
            // valueColumn
            //
            this.valueColumn.Text = "Value";
            this.valueColumn.Width = 110;
            //
            // inputLabel
            //
            this.inputLabel.Location = new System.Drawing.Point(444, 240);
            this.inputLabel.Name = "inputLabel";
            this.inputLabel.Size = new System.Drawing.Size(200, 18);
            this.inputLabel.Text = "Input (for _scanf)";
            //
            // inputBox
            //
            this.inputBox.Location = new System.Drawing.Point(444, 260);
            this.inputBox.Multiline = true;
            this.inputBox.Name = "inputBox";
            this.inputBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.inputBox.Size = new System.Drawing.Size(200, 152);
            this.inputBox.TabIndex = 3;
            //
            // outputLabel
            //
            this.outputLabel.Location = new System.Drawing.Point(12, 448);
            this.outputLabel.Name = "outputLabel";
            this.outputLabel.Size = new System.Drawing.Size(200, 18);
            this.outputLabel.Text = "Output";
            //
            // outputBox
            //
            this.outputBox.Location = new System.Drawing.Point(12, 468);
            this.outputBox.Multiline = true;
            this.outputBox.Name = "outputBox";
            this.outputBox.ReadOnly = true;
            this.outputBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.outputBox.Size = new System.Drawing.Size(632, 120);
            this.outputBox.TabIndex = 4;
            //
            // errorList
            //
            this.errorList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.typeColumn,
            this.lineColumn,
            this.descriptionColumn});
            this.errorList.FullRowSelect = true;
            this.errorList.Location = new System.Drawing.Point(12, 596);
            this.errorList.Name = "errorList";
            this.errorList.Size = new System.Drawing.Size(632, 120);
            this.errorList.TabIndex = 5;
            this.errorList.View = System.Windows.Forms.View.Details;
            //
            // typeColumn
            //
            this.typeColumn.Text = "Type";
            this.typeColumn.Width = 70;
            //
            // lineColumn
            //
            this.lineColumn.Text = "Line";
            this.lineColumn.Width = 50;
            //
            // descriptionColumn
            //
            this.descriptionColumn.Text = "Description";
            this.descriptionColumn.Width = 480;
            //
            // Form1
            //
            this.ClientSize = new System.Drawing.Size(656, 728);
            this.Controls.Add(this.editor);
            this.Controls.Add(this.runButton);
            this.Controls.Add(this.registerList);
            this.Controls.Add(this.inputLabel);
            this.Controls.Add(this.inputBox);
            this.Controls.Add(this.outputLabel);
            this.Controls.Add(this.outputBox);
            this.Controls.Add(this.errorList);
            this.Name = "Form1";
            this.Text = "Pentium4emulator";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        internal System.Windows.Forms.TextBox editor;
        internal System.Windows.Forms.Button runButton;
        internal System.Windows.Forms.ListView registerList;
        private System.Windows.Forms.ColumnHeader registerColumn;
        private System.Windows.Forms.ColumnHeader valueColumn;
        private System.Windows.Forms.Label inputLabel;
        internal System.Windows.Forms.TextBox inputBox;
        private System.Windows.Forms.Label outputLabel;
        internal System.Windows.Forms.TextBox outputBox;
        internal System.Windows.Forms.ListView errorList;
        private System.Windows.Forms.ColumnHeader typeColumn;
        private System.Windows.Forms.ColumnHeader lineColumn;
        private System.Windows.Forms.ColumnHeader descriptionColumn;
    }
}
