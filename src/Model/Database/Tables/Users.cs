/*
 * Reads the users table as holding one meaningful row: Find wraps the first row in a User or
 * returns null when the table is empty, and ExistsByUser tests that result.
 */
using App.Model.Database.Entities;

namespace App.Model.Database.Tables{
    [Table("users")]
    public class Users : AbstractTable{
        public Users() : base(){
        }

        public bool ExistsByUser(){
            return Find() != null;
        }

        public User Find(){
            var query = "select * from " + TableName + ";";
            var data = db.ExecuteQuery(query);
            if( data.Rows.Count == 0 ){
                return null;
            }

            return new User(data[0]);
        }
     }
}
