/*
 * Installs the program as a Windows service named RybFermaProcessServer that starts automatically
 * under the LocalSystem account. Both the process installer and the service installer go into
 * Installers, and the service control manager starts MySQL and RybFermaPLCServer before this
 * service.
 */
using System.Configuration.Install;
using System.ServiceProcess;

namespace RybFermaProcessServer
{
    [System.ComponentModel.RunInstaller(true)]
    public class ProjectInstaller : System.Configuration.Install.Installer
    {
        private System.ServiceProcess.ServiceProcessInstaller serviceProcessInstaller1;
        private System.ServiceProcess.ServiceInstaller serviceInstaller1;
        private System.ComponentModel.IContainer components = null;

        public ProjectInstaller()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.serviceProcessInstaller1 = new System.ServiceProcess.ServiceProcessInstaller();
            this.serviceInstaller1 = new System.ServiceProcess.ServiceInstaller();

            this.serviceProcessInstaller1.Account = ServiceAccount.LocalSystem;
            this.serviceProcessInstaller1.Password = null;
            this.serviceProcessInstaller1.Username = null;
            this.serviceInstaller1.Description = "RybFermaProcessServer: Production process control";
            this.serviceInstaller1.DisplayName = "Agent_RybFermaProcessServer";
            this.serviceInstaller1.ServiceName = "RybFermaProcessServer";
            this.serviceInstaller1.ServicesDependedOn = new string[] { "MySQL", "RybFermaPLCServer" };

            this.serviceInstaller1.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            this.Installers.AddRange(new System.Configuration.Install.Installer[] { this.serviceProcessInstaller1, this.serviceInstaller1 });
        }
    }
}
