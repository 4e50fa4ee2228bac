#!/usr/bin/env python3
# Sustituto de las páginas de Google: un servidor web local con solo lo que buscan los ejercicios.
# Uso: python3 stubs/google.py PUERTO. Cada petición queda en su línea de registro (stderr).
import sys
from html import escape
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, quote_plus, urlsplit


def formulario(q=""):
    return ('<form action="/search"><input name="q" value="%s">'
            '<div class="FPdoLc lJ9FBc"><center>'
            '<input type="submit" name="btnK" value="Buscar con Google">'
            '<input type="submit" name="btnI" class="RNmpXc" value="Voy a tener suerte">'
            '</center></div></form>' % escape(q))


class Google(BaseHTTPRequestHandler):
    def enviar(self, codigo, cuerpo, tipo="text/html; charset=utf-8", ubicacion=None):
        datos = cuerpo.encode()
        self.send_response(codigo)
        self.send_header("Content-Type", tipo)
        self.send_header("Content-Length", str(len(datos)))
        if ubicacion:
            self.send_header("Location", ubicacion)
        self.end_headers()
        self.wfile.write(datos)

    def do_GET(self):
        partes = urlsplit(self.path)
        args = {k: v[0] for k, v in parse_qs(partes.query).items()}
        q = args.get("q", "")
        cq = quote_plus(q)
        if partes.path == "/":
            return self.enviar(200, "<title>Google</title>" + formulario())
        if partes.path == "/search" and "btnI" in args:
            return self.enviar(302, "", ubicacion="/resultado?q=%s&n=1" % cq)
        if partes.path == "/search" and args.get("tbm") == "isch":
            imagenes = "".join(
                '<div class="bRMDJf islir"><img src="/imagen?q=%s&n=%d" width="100" height="100"'
                ' onclick="ver(this.src)"></div>' % (cq, n) for n in range(1, 6))
            return self.enviar(200, "<title>%s - Imágenes</title>%s%s"
                               '<div id="Sva75c" style="display:none"><div class="dFMRD"><div><a>Ver imagen</a></div></div></div>'
                               "<script>function ver(src) {"
                               " document.querySelector('.dFMRD a').href = src + '&tamano=completo';"
                               " document.getElementById('Sva75c').style.display = 'block'; }</script>"
                               % (escape(q), formulario(q), imagenes))
        if partes.path == "/search":
            inicio = int(args.get("start", 0))
            resultados = "".join('<p><a href="/resultado?q=%s&n=%d">%s - resultado %d</a></p>'
                                 % (cq, n, escape(q), n) for n in range(inicio + 1, inicio + 11))
            return self.enviar(200, '<title>%s - Buscar con Google</title>%s<a href="/search?q=%s&tbm=isch">Imágenes</a>'
                               '%s<a id="pnnext" href="/search?q=%s&start=%d">Siguiente</a>'
                               % (escape(q), formulario(q), cq, resultados, cq, inicio + 10))
        if partes.path == "/resultado":
            return self.enviar(200, "<title>%s - resultado %s</title><h1>%s</h1><p>Resultado número %s.</p>"
                               % (escape(q), args["n"], escape(q), args["n"]))
        if partes.path == "/imagen":
            lado = 800 if args.get("tamano") == "completo" else 100
            return self.enviar(200, '<svg xmlns="http://www.w3.org/2000/svg" width="%d" height="%d">'
                               "<title>%s %s</title></svg>" % (lado, lado, escape(q), args["n"]), "image/svg+xml")
        self.enviar(404, "No encontrado")


ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Google).serve_forever()
