using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Selenium.Tests
{
    /// <summary>
    /// Arranca stubs/google.py en un puerto libre, guarda las líneas que registra
    /// y apunta el programa a él, a firefox-esr y al geckodriver de stubs/.
    /// </summary>
    public class ServidorGoogle : IDisposable
    {
        readonly Process proceso;
        readonly List<string> lineas = new List<string>();

        public ServidorGoogle()
        {
            var raiz = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(raiz.FullName, "stubs")))
                raiz = raiz.Parent;
            var stubs = Path.Combine(raiz.FullName, "stubs");

            var libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            int puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();

            proceso = new Process();
            proceso.StartInfo = new ProcessStartInfo("python3", $"{Path.Combine(stubs, "google.py")} {puerto}")
            {
                RedirectStandardError = true
            };
            proceso.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (lineas) lineas.Add(e.Data); };
            proceso.Start();
            proceso.BeginErrorReadLine();

            Environment.SetEnvironmentVariable("GOOGLE_URL", $"http://localhost:{puerto}/");
            Environment.SetEnvironmentVariable("FIREFOX_PATH", "firefox-esr");
            Environment.SetEnvironmentVariable("MOZ_HEADLESS", "1");
            Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        /// <summary>
        /// Olvida las peticiones anteriores, para que cada prueba vea solo las suyas.
        /// </summary>
        public void Vacia()
        {
            lock (lineas) lineas.Clear();
        }

        /// <summary>
        /// Espera unos segundos a que llegue una petición que contenga el texto,
        /// a partir de la línea indicada, y devuelve su índice o -1.
        /// </summary>
        public int Espera(string texto, int desde = 0)
        {
            for (int intento = 0; intento < 50; intento++)
            {
                lock (lineas)
                    for (int i = desde; i < lineas.Count; i++)
                        if (lineas[i].Contains(texto))
                            return i;
                Thread.Sleep(200);
            }
            return -1;
        }

        public void Dispose()
        {
            proceso.Kill();
        }
    }

    public class ProgramTests : IClassFixture<ServidorGoogle>
    {
        readonly ServidorGoogle google;

        public ProgramTests(ServidorGoogle google)
        {
            this.google = google;
            google.Vacia();
        }

        [Fact]
        public void BotonBuscarEnviaLaBusqueda()
        {
            Program.ejerciciobotonbuscar();
            Assert.True(google.Espera("GET /search?q=Vitamina+canina&btnK=") >= 0);
        }

        [Fact]
        public void BotonSuerteAbreElPrimerResultado()
        {
            Program.ejerciciobotonSuerte();
            int busqueda = google.Espera("GET /search?q=Vitamina+canina&btnI=");
            Assert.True(busqueda >= 0);
            Assert.True(google.Espera("GET /resultado?q=Vitamina+canina&n=1 ", busqueda) > busqueda);
        }

        [Fact]
        public void DosBusquedasSeguidas()
        {
            Program.ejercicioDosBusquedas();
            int primera = google.Espera("GET /search?q=Cuidado+Canino ");
            Assert.True(primera >= 0);
            Assert.True(google.Espera("GET /search?q=Veterinarias+Culiacan ", primera) > primera);
        }

        [Fact]
        public void SiguientePaginaEsDiferente()
        {
            var salida = new StringWriter();
            var consola = Console.Out;
            Console.SetOut(salida);
            try
            {
                Program.ejercicioBusquedaResultados();
            }
            finally
            {
                Console.SetOut(consola);
            }
            Assert.True(google.Espera("GET /search?q=Avion&start=10 ") >= 0);
            Assert.Contains("Pagina con resultados diferentes", salida.ToString());
        }

        [Fact]
        public void ImagenEnTamanoCompleto()
        {
            Program.ejercicioBusquedaImagen();
            Assert.True(google.Espera("GET /imagen?q=ewe&n=1&tamano=completo ") >= 0);
        }
    }
}
