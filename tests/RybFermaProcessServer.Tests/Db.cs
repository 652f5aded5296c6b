using System;
using System.Threading;
using MySql.Data.MySqlClient;

namespace RybFermaProcessServer.Tests
{
    /// <summary>
    /// The rybferma database that .ci/run prepares, and waiting for what the service does to it.
    /// </summary>
    static class Db
    {
        public const string Conn = "Server=localhost;port=3306;database=rybferma;user id=rybferma;password=rybferma;SslMode=none";

        public static void Exec(string sql, params object[] values)
        {
            using (var con = new MySqlConnection(Conn))
            {
                con.Open();
                var cmd = new MySqlCommand(sql, con);
                for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
                cmd.ExecuteNonQuery();
            }
        }

        public static object Scalar(string sql, params object[] values)
        {
            using (var con = new MySqlConnection(Conn))
            {
                con.Open();
                var cmd = new MySqlCommand(sql, con);
                for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>Every process off, every device row at 0, an empty command queue, no meter day.</summary>
        public static void Reset()
        {
            Exec("UPDATE workprocess SET SostProcess=0, TimeStart=NULL, TimeCurrent=NULL");
            Exec("UPDATE readdata SET Value=0, Value2=0, Value3=0, Value4=0");
            Exec("DELETE FROM writedata");
            Exec("DELETE FROM counterday");
            Exec("DELETE FROM processincub");
            Exec("DELETE FROM processspawning");
        }

        /// <summary>What a device reports, as the PLC server would put it into readdata.</summary>
        public static void Set(int id, int value)
        {
            Exec("INSERT INTO readdata (Id, Value) VALUES (@p0, @p1) ON DUPLICATE KEY UPDATE Value=@p1", id, value);
        }

        public static int Value(int id)
        {
            return Convert.ToInt32(Scalar("SELECT Value FROM readdata WHERE Id=@p0", id));
        }

        /// <summary>Waits until a device's readdata value, fed back by the PLC stand-in, is this.</summary>
        public static bool WaitValue(int id, int value, int seconds = 10)
        {
            return WaitFor(() => Value(id) == value, seconds);
        }

        public static int Sost(int process)
        {
            return Convert.ToInt32(Scalar("SELECT SostProcess FROM workprocess WHERE id=@p0", process));
        }

        public static bool WaitFor(Func<bool> condition, int seconds = 15)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                if (condition()) return true;
                Thread.Sleep(200);
            }
            return condition();
        }
    }
}
