namespace cysaLin.Objects {

    using System;
    using System.Data;
    using System.IO;
    using System.Collections.Generic; 
    using Microsoft.Office.Interop.Excel;
    using System.Windows.Forms;

	/// <summary>
	/// Checks and reads a contact spreadsheet through Excel interop into a contacts table.
	/// </summary>
	public class FileReadHelper {

        System.Data.DataTable tblExcelContactsForRead;

		#region Excel File Variables

        Microsoft.Office.Interop.Excel.Application appExcel;
        Microsoft.Office.Interop.Excel.Workbook theWorkbook;
        Microsoft.Office.Interop.Excel.Worksheet worksheet;
		#endregion		

		#region Private Member Methods

		/// <summary>
		/// Checks that the column header at the given position has one of the accepted names
		/// </summary>
        /// <param name="colPosition">Column position</param>
        /// <param name="ColumnName">Column name</param>
        /// <param name="strError">Error message</param>
		private void ParseColumn(int colPosition, string ColumnName, out string  strError)
		{
            bool blnParse = false;
            string ValueCol = ColumnName.ToLower();
            strError = string.Empty;
            
            // following if checks if column name is same as in file
			if (colPosition == 1) 
            {
                if (ValueCol == "first name" || ValueCol == "first_name" || ValueCol == "firstname")
                    blnParse = true; 
            } 
            else if (colPosition == 2)
            {
                if (ValueCol == "last name" || ValueCol == "last_name" || ValueCol == "lastname" || ValueCol == "lname")
                    blnParse = true; 
            }
            else if (colPosition == 3)
            {
                if (ValueCol == "company" || ValueCol == "companyname" || ValueCol == "company name" || ValueCol == "cname")
                    blnParse = true; 
            }
            else if (colPosition == 4)
            {
                if (ValueCol == "email" || ValueCol == "emailaddress" || ValueCol == "email address" || ValueCol == "eaddress")
                    blnParse = true; 
            }
            else if (colPosition == 5)
            {
                if (ValueCol == "phone" || ValueCol == "phone number" || ValueCol == "phone_number" || ValueCol == "phone_no")
                    blnParse = true; 
            }
            else if (colPosition == 6)
            {
                if (ValueCol == "address")
                    blnParse = true; 
            }

			// strError stays empty on success; callers test for emptiness, not for null.
			if (!blnParse) 
			{
                strError = string.Format("Invalid Column name ={0} found in selected file, Please select correct file", ColumnName);
			}
		}

		/// <summary>
		/// Checks at most the first six header cells in row 1 of the used range. It returns false
		/// if the used range has no columns. Extra columns past six are ignored.
		/// </summary>
		private bool ValidateExcelSheet(Microsoft.Office.Interop.Excel.Worksheet worksheet)
		{
            bool IsValidTemplate = false;
                        Microsoft.Office.Interop.Excel.Range xlRange = worksheet.UsedRange;

            int mycol = 0;
            int myrow = 1;
            string message = string.Empty;
            for (mycol = 1; mycol <= xlRange.Columns.Count && mycol < 7; mycol++)
            {
                // Row and column indexes here are relative to UsedRange, so they match the sheet
                // only when the used range starts at A1. An empty header cell has a null Value2,
                // which gives an empty name, reported as an invalid column.
                string columnname = Convert.ToString((xlRange.Cells[myrow, mycol] as Microsoft.Office.Interop.Excel.Range).Value2).Trim();
                ParseColumn(mycol, columnname, out message);

                if (!string.IsNullOrEmpty(message))
                {
                    // The first bad header shows one message and stops the scan, so later columns
                    // are not checked.
                    IsValidTemplate = false;
                    Common.ShowInformation(message);
                    message = string.Empty;
                    break;
                }
                else
                    IsValidTemplate = true;
            }
			return IsValidTemplate;
		}

        //get the value of Excel cell by passing cell name
        public static string excel_getValue(string cellname, Worksheet objsheet)       
        {
            string fileVal = string.Empty;
            try
            {
                // Any failure, including a null value in an empty cell, returns an empty string
                // instead of throwing.
                fileVal = objsheet.get_Range(cellname, System.Type.Missing).Value.ToString();
            }
            catch
            {
                fileVal = "";
            }
            return fileVal;
        }

        //Close Excel file
        private void excel_close()       
        {
            if (appExcel != null)
            {
                try
                {
                    // The workbook is closed and Excel quit before they are released, because the
                    // COM objects are needed for the close and the quit.
                    theWorkbook.Close();
                    appExcel.Quit();

                    System.Runtime.InteropServices.Marshal.ReleaseComObject(worksheet);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(theWorkbook);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(appExcel);
 
                    appExcel = null;
                    worksheet = null;
                    theWorkbook = null;
                }
                catch (Exception)
                {
                    // If closing fails, appExcel is still cleared so a second call skips the
                    // cleanup; worksheet and theWorkbook keep their references.
                    appExcel = null;
                }
                finally
                {
                    // Forces a collection so that remaining interop references are freed and the
                    // Excel process can end.
                    GC.Collect();
                }
            }
        }
        
        private void InitializeContactsTableDM()
           {
               tblExcelContactsForRead = new System.Data.DataTable("ExcelContacts");

               DataColumn colFirstName = new DataColumn("First_Name", typeof(System.String));
               DataColumn colLastName = new DataColumn("Last_Name", typeof(System.String));
               DataColumn colCompany = new DataColumn("Company", typeof(System.String));
               DataColumn colEmail = new DataColumn("Email", typeof(System.String));
               DataColumn colPhone = new DataColumn("Phone", typeof(System.String));
               DataColumn colAddress = new DataColumn("Address", typeof(System.String));

               // Column order matches header positions 1 to 6 checked by ParseColumn.
               tblExcelContactsForRead.Columns.AddRange(new DataColumn[] 
               {
                   colFirstName, colLastName, colCompany, colEmail, colPhone, colAddress
               });
           }

		#endregion	
	}
}
