namespace SolvoTro
{
    partial class Plugin_ProductLineItem
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private Mesa.FieldLabel ultraLblProductLineItem_ExpectedRevenue;
        private Mesa.FieldLabel ultraLblProductLineItem_PotentialRevenue;
        private Mesa.CBFieldControl ultraMaskPotentialRevenue;
        private Mesa.CBFieldControl ultraMaskProbability;
        private Mesa.CBFieldControl ultraMaskExpectedRevenue;
        private Mesa.FieldLabel ultraLblProductLineItem_Waighting;
        private Mesa.CBFieldControl ultraMaskDiscount;
        private Mesa.CBFieldControl ultraMaskQuantity;
        private Mesa.FieldLabel ultraLblProductLineItem_Quantity;
        private Mesa.FieldLabel ultraLblProductLineItem_Discount;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ultraLblProductLineItem_ExpectedRevenue = new Mesa.FieldLabel();
            this.ultraLblProductLineItem_PotentialRevenue = new Mesa.FieldLabel();
            this.ultraLblProductLineItem_Waighting = new Mesa.FieldLabel();
            this.ultraLblProductLineItem_Discount = new Mesa.FieldLabel();
            this.ultraLblProductLineItem_Quantity = new Mesa.FieldLabel();
            this.ultraMaskQuantity = new Mesa.CBFieldControl();
            this.ultraMaskPotentialRevenue = new Mesa.CBFieldControl();
            this.ultraMaskProbability = new Mesa.CBFieldControl();
            this.ultraMaskExpectedRevenue = new Mesa.CBFieldControl();
            this.ultraMaskDiscount = new Mesa.CBFieldControl();
            this.SuspendLayout();
            // 
            // ultraLblProductLineItem_ExpectedRevenue
            // 
            this.ultraLblProductLineItem_ExpectedRevenue.ItemType = 1438;
            this.ultraLblProductLineItem_ExpectedRevenue.Location = new System.Drawing.Point(25, 118);
            this.ultraLblProductLineItem_ExpectedRevenue.Name = "ultraLblProductLineItem_ExpectedRevenue";
            this.ultraLblProductLineItem_ExpectedRevenue.Size = new System.Drawing.Size(110, 21);
            this.ultraLblProductLineItem_ExpectedRevenue.TabIndex = 8;
            this.ultraLblProductLineItem_ExpectedRevenue.TabStop = false;
            this.ultraLblProductLineItem_ExpectedRevenue.Text = "Expected $";
            this.ultraLblProductLineItem_ExpectedRevenue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraLblProductLineItem_PotentialRevenue
            // 
            this.ultraLblProductLineItem_PotentialRevenue.ItemType = 1439;
            this.ultraLblProductLineItem_PotentialRevenue.Location = new System.Drawing.Point(25, 91);
            this.ultraLblProductLineItem_PotentialRevenue.Name = "ultraLblProductLineItem_PotentialRevenue";
            this.ultraLblProductLineItem_PotentialRevenue.Size = new System.Drawing.Size(110, 21);
            this.ultraLblProductLineItem_PotentialRevenue.TabIndex = 6;
            this.ultraLblProductLineItem_PotentialRevenue.TabStop = false;
            this.ultraLblProductLineItem_PotentialRevenue.Text = "Potential $";
            this.ultraLblProductLineItem_PotentialRevenue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraLblProductLineItem_Waighting
            // 
            this.ultraLblProductLineItem_Waighting.ItemType = 1248;
            this.ultraLblProductLineItem_Waighting.Location = new System.Drawing.Point(25, 64);
            this.ultraLblProductLineItem_Waighting.Name = "ultraLblProductLineItem_Waighting";
            this.ultraLblProductLineItem_Waighting.Size = new System.Drawing.Size(110, 21);
            this.ultraLblProductLineItem_Waighting.TabIndex = 4;
            this.ultraLblProductLineItem_Waighting.TabStop = false;
            this.ultraLblProductLineItem_Waighting.Text = "Weighting";
            this.ultraLblProductLineItem_Waighting.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraLblProductLineItem_Discount
            // 
            this.ultraLblProductLineItem_Discount.ItemType = 1345;
            this.ultraLblProductLineItem_Discount.Location = new System.Drawing.Point(25, 37);
            this.ultraLblProductLineItem_Discount.Name = "ultraLblProductLineItem_Discount";
            this.ultraLblProductLineItem_Discount.Size = new System.Drawing.Size(110, 21);
            this.ultraLblProductLineItem_Discount.TabIndex = 2;
            this.ultraLblProductLineItem_Discount.TabStop = false;
            this.ultraLblProductLineItem_Discount.Text = "Discount";
            this.ultraLblProductLineItem_Discount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraLblProductLineItem_Quantity
            // 
            this.ultraLblProductLineItem_Quantity.ItemType = 1355;
            this.ultraLblProductLineItem_Quantity.Location = new System.Drawing.Point(25, 10);
            this.ultraLblProductLineItem_Quantity.Name = "ultraLblProductLineItem_Quantity";
            this.ultraLblProductLineItem_Quantity.Size = new System.Drawing.Size(110, 21);
            this.ultraLblProductLineItem_Quantity.TabIndex = 0;
            this.ultraLblProductLineItem_Quantity.TabStop = false;
            this.ultraLblProductLineItem_Quantity.Text = "Quantity";
            this.ultraLblProductLineItem_Quantity.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraMaskQuantity
            // 
            this.ultraMaskQuantity.Enabled = false;
            this.ultraMaskQuantity.Location = new System.Drawing.Point(141, 10);
            this.ultraMaskQuantity.Name = "ultraMaskQuantity";
            this.ultraMaskQuantity.Size = new System.Drawing.Size(200, 21);
            this.ultraMaskQuantity.TabIndex = 1;
            // 
            // ultraMaskPotentialRevenue
            // 
            this.ultraMaskPotentialRevenue.Enabled = false;
            this.ultraMaskPotentialRevenue.Location = new System.Drawing.Point(141, 91);
            this.ultraMaskPotentialRevenue.Name = "ultraMaskPotentialRevenue";
            this.ultraMaskPotentialRevenue.NumberFormat = Mesa.CBNumberControl.NumericFormat.Number;
            this.ultraMaskPotentialRevenue.Size = new System.Drawing.Size(200, 21);
            this.ultraMaskPotentialRevenue.TabIndex = 7;
            // 
            // ultraMaskProbability
            // 
            this.ultraMaskProbability.Enabled = false;
            this.ultraMaskProbability.Location = new System.Drawing.Point(141, 64);
            this.ultraMaskProbability.Name = "ultraMaskProbability";
            this.ultraMaskProbability.Size = new System.Drawing.Size(200, 21);
            this.ultraMaskProbability.TabIndex = 5;
            // 
            // ultraMaskExpectedRevenue
            // 
            this.ultraMaskExpectedRevenue.Enabled = false;
            this.ultraMaskExpectedRevenue.Location = new System.Drawing.Point(141, 118);
            this.ultraMaskExpectedRevenue.Name = "ultraMaskExpectedRevenue";
            this.ultraMaskExpectedRevenue.NumberFormat = Mesa.CBNumberControl.NumericFormat.Number;
            this.ultraMaskExpectedRevenue.Size = new System.Drawing.Size(200, 21);
            this.ultraMaskExpectedRevenue.TabIndex = 9;
            // 
            // ultraMaskDiscount
            // 
            this.ultraMaskDiscount.Enabled = false;
            this.ultraMaskDiscount.Location = new System.Drawing.Point(141, 37);
            this.ultraMaskDiscount.Name = "ultraMaskDiscount";
            this.ultraMaskDiscount.Size = new System.Drawing.Size(200, 21);
            this.ultraMaskDiscount.TabIndex = 3;
            // 
            // Plugin_ProductLineItem
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.ultraLblProductLineItem_ExpectedRevenue);
            this.Controls.Add(this.ultraLblProductLineItem_Quantity);
            this.Controls.Add(this.ultraLblProductLineItem_PotentialRevenue);
            this.Controls.Add(this.ultraLblProductLineItem_Waighting);
            this.Controls.Add(this.ultraMaskDiscount);
            this.Controls.Add(this.ultraLblProductLineItem_Discount);
            this.Controls.Add(this.ultraMaskExpectedRevenue);
            this.Controls.Add(this.ultraMaskProbability);
            this.Controls.Add(this.ultraMaskPotentialRevenue);
            this.Controls.Add(this.ultraMaskQuantity);
            this.Name = "Plugin_ProductLineItem";
            this.Size = new System.Drawing.Size(380, 211);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
