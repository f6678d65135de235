namespace QuadeVan.GeneralTaskList
{
    using System;
    using System.Data.SqlClient;
    using System.Data;

    /// <summary>
    ///  Defines a category entry for the task list.
    /// </summary>
    public class CategoryItem
    {
        // Category ID
        public readonly int CategoryID = 0;
        // Description of the category.
        public string Description = string.Empty;
        // URL of an icon associated with this category.
        public string IconUrl = string.Empty;

        /// <summary>
        ///  Basic constructor.
        /// </summary>
        public CategoryItem()
        {
        }

        /// <summary>
        ///  Basic constructor. Creates an object with the designated values.
        /// </summary>
        /// <param name="CategoryID">ID of the category, as defined in the parent database.</param>
        /// <param name="Description">The name of the category.</param>
        /// <param name="IconUrl">The relative URL to the category icon.</param>
        public CategoryItem(int CategoryID, string Description, string IconUrl)
        {
            // CategoryID is readonly, so this constructor is the only way to give an item a real
            // ID; the default constructor leaves it at 0.
            this.CategoryID = CategoryID;
            this.Description = Description;
            this.IconUrl = IconUrl;
        }

        /// <summary>
        ///  Commits any changes to the database - you must call this after doing changes
        ///  in order for them to be seen by any other objects, sessions, or threads.
        /// </summary>
        /// <param name="ConnectionString">The connection string to use for the task list database.</param>
        public void Update(string ConnectionString)
        {
            // Create the update command
            SqlCommand objCommand = new SqlCommand("TaskList_UpdateCategory", new SqlConnection(ConnectionString));

            objCommand.CommandType = CommandType.StoredProcedure;

            // Create the parameters for the SPROC.
            objCommand.Parameters.Add("@CategoryID", SqlDbType.BigInt).Value = CategoryID;
            // Description is sent as varchar(25) and IconUrl as varchar(500); ADO.NET truncates
            // longer input to these sizes rather than failing.
            objCommand.Parameters.Add("@Description", SqlDbType.VarChar, 25).Value = Description;
            objCommand.Parameters.Add("@IconUrl", SqlDbType.VarChar, 500).Value = IconUrl;

            objCommand.Connection.Open();
            try
            {
                objCommand.ExecuteNonQuery();
            }
            finally
            {
                objCommand.Connection.Close();
                objCommand.Dispose();
            }
        }

        /// <summary>
        ///  Returns a CategoryItem object that corresponds to the specified CategoryID. Throws
        ///  an exception if the category can't be found.
        /// </summary>
        /// <param name="CategoryID">CategoryID to search for.</param>
        /// <param name="ConnectionString">The connection string to use for the task list database.</param>
        public static CategoryItem GetCategoryItem(int CategoryID, string ConnectionString)
        {
            // This placeholder is never returned: a miss throws below, so callers never get an
            // item with ID 0.
            CategoryItem objReturn = new CategoryItem();

            // Create the select command
            SqlCommand objCommand = new SqlCommand("TaskList_GetCategoryByID", new SqlConnection(ConnectionString));

            objCommand.CommandType = CommandType.StoredProcedure;

            // Create the parameters for the SPROC.
            objCommand.Parameters.Add("@CategoryID", SqlDbType.BigInt).Value = CategoryID;

            objCommand.Connection.Open();

            // CloseConnection ties the connection's lifetime to the reader, so closing the reader
            // later also closes the connection.
            SqlDataReader objReader = objCommand.ExecuteReader(CommandBehavior.CloseConnection);

            // Only the first row is read; any further rows the procedure returns are ignored.
            if(objReader.Read())
            {
                // We're good, pass this sucker back.
                objReturn = new CategoryItem(Convert.ToInt32(objReader["CategoryID"]),
                    Convert.ToString(objReader["Description"]), Convert.ToString(objReader["IconUrl"])
                    );
            }
            else
            {
                objReader.Close();
                throw new System.Exception("Could not find a Category matching ID " + CategoryID.ToString());
            }

            objReader.Close();
            objCommand.Dispose();

            return objReturn;
        }

        /// <summary>
        ///  Adds a CategoryItem to the database with the designated values. Returns the new
        ///  category ID. 
        /// </summary>
        /// <param name="Description">The name of the category.</param>
        /// <param name="IconUrl">The relative URL to the category icon.</param>
        /// <param name="ConnectionString">The connection string to use for the task list database.</param>
        /// <returns>Returns the ID of the new category.</returns>
        public static int AddCategoryItem(string Description, string IconUrl, string ConnectionString)
        {
             // Create the insert command
            SqlCommand objCommand = new SqlCommand("TaskList_AddCategory", new SqlConnection(ConnectionString));

            objCommand.CommandType = CommandType.StoredProcedure;

            // Create the parameters for the SPROC.
            objCommand.Parameters.Add("@Description", SqlDbType.VarChar, 25).Value = Description;
            objCommand.Parameters.Add("@IconUrl", SqlDbType.VarChar, 500).Value = IconUrl;

            // The new ID arrives as the procedure's RETURN value, not a result set, so it must be
            // a ReturnValue parameter.
            SqlParameter objParmRetVal = objCommand.Parameters.Add("@ReturnValue", SqlDbType.Int);
            objParmRetVal.Direction = ParameterDirection.ReturnValue;

            objCommand.Connection.Open();
            try
            {
                objCommand.ExecuteNonQuery();
            }
            finally
            {
                objCommand.Connection.Close();
                objCommand.Dispose();
            }

            // The output value is still readable after the command is disposed because the
            // parameter object keeps it. If the procedure returns nothing it is 0, so this method
            // returns 0.
            return Convert.ToInt32(objParmRetVal.Value);
        }

        /// <summary>
        ///  Deletes the specified category item. (You should really make sure that nothing is
        ///  dependent on this element before doing it.)
        /// </summary>
        /// <param name="CategoryID">Category ID to delete.</param>
        /// <param name="ConnectionString">The connection string to use for the task list database.</param>
        public static void DeleteCategoryItem(int CategoryID, string ConnectionString)
        {
            // Create the delete command
            SqlCommand objCommand = new SqlCommand("TaskList_DeleteCategory", new SqlConnection(ConnectionString));

            objCommand.CommandType = CommandType.StoredProcedure;

            // Create the parameters for the SPROC.
            objCommand.Parameters.Add("@CategoryID", SqlDbType.BigInt).Value = CategoryID;

            // The @CategoryID parameter is BigInt although the ID is an int here; any int value
            // fits.
            objCommand.Connection.Open();
            try
            {
                objCommand.ExecuteNonQuery();
            }
            finally
            {
                objCommand.Connection.Close();
                objCommand.Dispose();
            }
        }
    }
}
