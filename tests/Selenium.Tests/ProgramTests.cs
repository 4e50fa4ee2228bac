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
    // Arranca stubs/google.py en un puerto libre, guarda lo que registra
    // y apunta el programa a él, a firefox-esr y al geckodriver de stubs/
    public class ServidorGoogle : IDisposable
    {
        readonly Process proceso;
        readonly List<string> lineas = new List<string>();

        public ServidorGoogle()
        {
            var stubs = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs"));

            var libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            int puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();

            proceso = new Process { StartInfo = new ProcessStartInfo("python3", $"{stubs}/google.py {puerto}") { RedirectStandardError = true } };
            proceso.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (lineas) lineas.Add(e.Data); };
            proceso.Start();
            proceso.BeginErrorReadLine();

            Environment.SetEnvironmentVariable("GOOGLE_URL", $"http://localhost:{puerto}/");
            Environment.SetEnvironmentVariable("FIREFOX_PATH", "firefox-esr");
            Environment.SetEnvironmentVariable("MOZ_HEADLESS", "1");
            Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        // Olvida las peticiones anteriores, para que cada prueba vea solo las suyas
        public void Vacia()
        {
            lock (lineas) lineas.Clear();
        }

        // Espera unos segundos una petición con el texto desde la línea indicada; devuelve su índice o -1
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
            Console.SetOut(salida);
            Program.ejercicioBusquedaResultados();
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
