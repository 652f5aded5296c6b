/*
 * Pairs an installation identifier with an integer state flag for its technological process. The
 * parameterless constructor sets Id to -1 and SostProcess to 0, and the second constructor takes
 * both values directly. Both properties are plain wrappers over private fields with no checks.
 */
using System.ServiceProcess;

using System.Data.SqlClient;

namespace RybFermaProcessServer
{
    public class WorkProcess
    {
        private int id;
        /// <summary>
        /// Идентификатор установки с которым связан данный технологический процесс
        /// </summary>
        public int Id {
            get { return id; }
            set { id = value; }
        }

        private int sostProcess;
        /// <summary>
        /// Флаг состояния технологического процесса.
        /// </summary>
        public int SostProcess {
            get { return sostProcess; }
            set { sostProcess = value; }
        }

        public WorkProcess()
        {
            this.Id = -1;
            this.SostProcess = 0;
        }

        public WorkProcess(int _Id,int _SostProcess)
        {
            this.Id = _Id;
            this.SostProcess = _SostProcess;
        }

    }
}
