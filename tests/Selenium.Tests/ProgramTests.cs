/*
 * Runs Program's browser exercises against a local Python script that logs each request it
 * receives on stderr, then checks that log. ServidorGoogle is an xUnit class fixture: it starts
 * the script once for all tests in ProgramTests, gathers its stderr lines in a shared list and
 * sets the environment variables the program reads. Each test clears the list, runs one exercise
 * and polls with Llegan for the expected requests.
 */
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
            // Climbs five levels up from the test build output to reach the stubs directory.
            var stubs = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs"));

            // Port 0 makes the OS choose a free port; the listener is stopped so the script can
            // bind it.
            var libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            int puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();

            proceso = new Process { StartInfo = new ProcessStartInfo("python3", $"{stubs}/google.py {puerto}") { RedirectStandardError = true } };
            // This handler runs on another thread, hence the lock; a null Data marks the end of
            // the stream.
            proceso.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (lineas) lineas.Add(e.Data); };
            proceso.Start();
            proceso.BeginErrorReadLine();

            Environment.SetEnvironmentVariable("GOOGLE_URL", $"http://localhost:{puerto}/");
            Environment.SetEnvironmentVariable("FIREFOX_PATH", "firefox-esr");
            Environment.SetEnvironmentVariable("MOZ_HEADLESS", "1");
            // Putting stubs first makes its geckodriver win over any other one on PATH.
            Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        // Olvida las peticiones anteriores, para que cada prueba vea solo las suyas
        public void Vacia()
        {
            lock (lineas) lineas.Clear();
        }

        // Espera unos segundos a que lleguen, en este orden, peticiones con los textos dados
        public bool Llegan(params string[] textos)
        {
            // Up to 50 tries 200 ms apart, about ten seconds in all.
            for (int intento = 0; intento < 50; intento++, Thread.Sleep(200))
                lock (lineas)
                {
                    int i = 0;
                    // i advances only when a line holds the next expected text, so order matters
                    // but other lines may come between: for texts A, B and lines B, A, X, B, i
                    // reaches 2.
                    foreach (var linea in lineas)
                        if (i < textos.Length && linea.Contains(textos[i]))
                            i++;
                    if (i == textos.Length)
                        return true;
                }
            return false;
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
            // xUnit builds a new ProgramTests per test while the fixture is shared, so this drops
            // earlier tests' requests.
            google.Vacia();
        }

        [Fact]
        public void BotonBuscarEnviaLaBusqueda()
        {
            Program.ejerciciobotonbuscar();
            Assert.True(google.Llegan("GET /search?q=Vitamina+canina&btnK="));
        }

        [Fact]
        public void BotonSuerteAbreElPrimerResultado()
        {
            Program.ejerciciobotonSuerte();
            // The trailing space ends the match, so n=1 does not also match n=10.
            Assert.True(google.Llegan("GET /search?q=Vitamina+canina&btnI=", "GET /resultado?q=Vitamina+canina&n=1 "));
        }

        [Fact]
        public void DosBusquedasSeguidas()
        {
            Program.ejercicioDosBusquedas();
            Assert.True(google.Llegan("GET /search?q=Cuidado+Canino ", "GET /search?q=Veterinarias+Culiacan "));
        }

        [Fact]
        public void SiguientePaginaEsDiferente()
        {
            var salida = new StringWriter();
            Console.SetOut(salida);
            Program.ejercicioBusquedaResultados();
            Assert.True(google.Llegan("GET /search?q=Avion&start=10 "));
            Assert.Contains("Pagina con resultados diferentes", salida.ToString());
        }

        [Fact]
        public void ImagenEnTamanoCompleto()
        {
            Program.ejercicioBusquedaImagen();
            Assert.True(google.Llegan("GET /imagen?q=ewe&n=1&tamano=completo "));
        }
    }
}
