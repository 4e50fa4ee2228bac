using OpenQA.Selenium;
using OpenQA.Selenium.Firefox;

namespace Selenium
{
    class Program
    {
        // Ruta de Firefox y url de Google; las variables de entorno FIREFOX_PATH y GOOGLE_URL las cambian
        static readonly string rutaFirefox = System.Environment.GetEnvironmentVariable("FIREFOX_PATH") ?? @"C:\Program Files\Mozilla Firefox\firefox.exe";
        /// <summary>
        /// The defaults apply only when an environment variable is not defined at all. A defined
        /// value is used as it is.
        /// </summary>
        static readonly string urlGoogle = System.Environment.GetEnvironmentVariable("GOOGLE_URL") ?? "https://www.google.com/";

        static void Main(string[] args)
        {

            // Each exercise starts its own Firefox instance, and this fixed 5-second pause runs
            // before the first one. None of the calls is wrapped in a try/catch, so an exception
            // in one exercise ends Main and the later exercises never run.
            System.Threading.Thread.Sleep(5000);

            //GIGO341A
            ejerciciobotonbuscar();

            System.Threading.Thread.Sleep(5000);

            //GIGO341B
            ejerciciobotonSuerte();

            System.Threading.Thread.Sleep(5000);

            //GIGO342Q
            ejercicioDosBusquedas();

            System.Threading.Thread.Sleep(5000);

            //GIGO342S
            ejercicioBusquedaResultados();

            System.Threading.Thread.Sleep(5000);

            //GIGO342W
            ejercicioBusquedaImagen();

        }

        /// <summary>
        /// Ejercicio GIGO341A
        /// </summary>
        public static void ejerciciobotonbuscar()
        {
            //Instanciar el driver de Mozilla Firefox
            var driverOptions = new FirefoxOptions();
            driverOptions.BrowserExecutableLocation = rutaFirefox;
            // The executable path must be set on the options before this constructor runs, because
            // the browser is launched when the driver is created.
            IWebDriver driver = new FirefoxDriver(driverOptions);

            // Navegar a la url de Google
            driver.Navigate().GoToUrl(urlGoogle);

            // Obtener el elemento "input buscador"
            IWebElement input_buscador = driver.FindElement(By.Name("q"));

            // Presionar click en la caja de texto y escribir una palabra clave "Vitamina canina".
            input_buscador.SendKeys("Vitamina canina");

            // Obtener el elemento "botón buscar" y darle un click
            driver.FindElement(By.XPath("//*[@class='FPdoLc lJ9FBc']/center/input")).Click();

        }

        /// <summary>
        /// Ejercicio GIGO341B
        /// </summary>
        public static void ejerciciobotonSuerte()
        {
            //Instanciar el driver de Mozilla Firefox
            var driverOptions = new FirefoxOptions();
            driverOptions.BrowserExecutableLocation = rutaFirefox;
            IWebDriver driver = new FirefoxDriver(driverOptions);

            // Navegar a la url de Google
            driver.Navigate().GoToUrl(urlGoogle);

            // Obtener el elemento "input buscador"
            IWebElement input_buscador = driver.FindElement(By.Name("q"));

            // Hacer click en la caja de texto y escribir "Vitamina canina"
            input_buscador.SendKeys("Vitamina canina");

            // Obtener el elemento "botón Voy a tener suerte" y darle click
            driver.FindElement(By.XPath("//*[@class='FPdoLc lJ9FBc']/center/input[@class='RNmpXc']")).Click();

        }

        /// <summary>
        /// Ejercicio GIGO342Q
        /// </summary>
        public static void ejercicioDosBusquedas()
        {
            //Instanciar el driver de Mozilla Firefox
            var driverOptions = new FirefoxOptions();
            driverOptions.BrowserExecutableLocation = rutaFirefox;
            IWebDriver driver = new FirefoxDriver(driverOptions);

            // Navegar a la url de Google
            driver.Navigate().GoToUrl(urlGoogle);

            // Obtener el elemento "input buscador"
            IWebElement input_buscador1 = driver.FindElement(By.Name("q"));

            // Hacer click en la caja de texto y escribir "Cuidado canino"
            input_buscador1.SendKeys("Cuidado Canino");

            // Hacer clic en botón de buscar
            input_buscador1.Submit();
            // Submit loads a new results page. The wait gives it time to appear, and the box is
            // then looked up again below instead of reusing the element from the previous page.
            System.Threading.Thread.Sleep(3000);

            // Obtener el elemento "input buscador" para hacer el cambio a la segunda busqueda
            IWebElement input_buscador2 = driver.FindElement(By.Name("q"));

            // Borrar el texto anterior
            input_buscador2.Clear();

            // Hacer click en la caja de texto y escribir "Veterinarias Culiacan"
            input_buscador2.SendKeys("Veterinarias Culiacan");

            // Hacer clic en botón de buscar
            input_buscador2.Submit();

        }

        /// <summary>
        /// Searches once, goes to the next results page, and prints whether the URL changed between
        /// the two pages.
        /// </summary>
        public static void ejercicioBusquedaResultados()
        {
            //Instanciar el driver de Mozilla Firefox
            var driverOptions = new FirefoxOptions();
            driverOptions.BrowserExecutableLocation = rutaFirefox;
            IWebDriver driver = new FirefoxDriver(driverOptions);

            // Navegar a la url de Google
            driver.Navigate().GoToUrl(urlGoogle);

            // Obtener el elemento "input buscador"
            IWebElement input_buscador1 = driver.FindElement(By.Name("q"));

            // Hacer click en la caja de texto y escribir "Avion"
            input_buscador1.SendKeys("Avion");

            // Hacer clic en botón de buscar
            input_buscador1.Submit();
            System.Threading.Thread.Sleep(3000);

            //Obtenemos la URL de la página de resultados
            string urlPrimero = driver.Url;

            //Obtenemos el elemento que contiene el botón de Siguiente y hacemos click
            IWebElement btn_siguiente = driver.FindElement(By.Id("pnnext"));
            // The Click must happen after urlPrimero is read. A URL read before the wait below may
            // still be the first page's, which would make the pages look equal.
            btn_siguiente.Click();
            System.Threading.Thread.Sleep(3000);

            //Obtenemos la URL de la segunda página
            string urlDos = driver.Url;

            //Imprimimos si las dos paginas de busqueda son iguales o diferentes
            if (urlPrimero != urlDos)
                System.Console.WriteLine("Pagina con resultados diferentes");
            else
                System.Console.WriteLine("Pagina con resultados iguales");

        }

        /// <summary>
        /// Searches, switches to the image results, and opens the first image and then its
        /// full-size link. Each step waits for the page the previous click produced.
        /// </summary>
        public static void ejercicioBusquedaImagen()
        {
            //Instanciar el driver de Mozilla Firefox
            var driverOptions = new FirefoxOptions();
            driverOptions.BrowserExecutableLocation = rutaFirefox;
            IWebDriver driver = new FirefoxDriver(driverOptions);

            //Navegar a la url de Google
            driver.Navigate().GoToUrl(urlGoogle);

            //Obtenemos el elemento "input buscador"
            IWebElement input_buscador = driver.FindElement(By.Name("q"));

            //Hacer click en el elemento e ingresar el texto ewe
            input_buscador.SendKeys("ewe");

            //Hacer el submit del texto ingresado
            input_buscador.Submit();
            System.Threading.Thread.Sleep(3000);

            //Obtenemos el link de la página de imagenes de la búsqueda y le daemos clic
            driver.FindElement(By.LinkText("Imágenes")).Click();
            // LinkText matches the exact visible text, so this step depends on Google showing the
            // Spanish label.
            System.Threading.Thread.Sleep(3000);

            //Obtenemos la imagen que nos aparece en la página
            driver.FindElement(By.XPath("//*[@class='bRMDJf islir']/img")).Click();
            System.Threading.Thread.Sleep(3000);

            //Obtenemos el elemento con la URL de la imagen en tamaño completo
            driver.FindElement(By.XPath("//*[@class='dFMRD']/div/a")).Click();


        }
    }
}
