/*
 * Reads panel-type rows from the user_stats table, building SQL from the table name and binding
 * log_type and param1 as named parameters through the base class's FindList and First helpers.
 */
using System.Collections.Generic;
using App.Model.Database.Entities;

namespace App.Model.Database.Tables{
    [Table("user_stats")]
    public class UserStats : AbstractTable{
        public enum Keys { FloorCardType = UserStat.Type.Panel }
        
        public UserStats() : base(){
        }

        public List<UserStat> FindListPanel(){
            // Rows come back sorted by param1 ascending, the same column FindPanelByStageId
            // matches against a stage id.
            var query = "select * from " + TableName + " where log_type = :log_type order by param1 asc";
            return FindList<UserStat>(query,new Dictionary<string,object>{{"log_type", UserStat.Type.Panel}});
        }

        public UserStat FindPanelByStageId(int stageId){
            var query = "select * from " + TableName + " where log_type = :log_type and param1 = :param1";
            return First<UserStat>(query, new Dictionary<string,object>{{"log_type", UserStat.Type.Panel}, {"param1", stageId}});
        }
     }
}
