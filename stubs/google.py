#!/usr/bin/env python3
# Sustituto de las páginas de Google: un servidor web local con solo lo que buscan los ejercicios.
# Uso: python3 stubs/google.py PUERTO. Cada petición queda en su línea de registro (stderr).
import sys
from html import escape
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, quote_plus, urlsplit


def formulario(q=""):
    return ('<form action="/search"><input name="q" value="%s"><div class="FPdoLc lJ9FBc"><center>'
            '<input type="submit" name="btnK" value="Buscar con Google">'
            '<input type="submit" name="btnI" class="RNmpXc" value="Voy a tener suerte">'
            '</center></div></form>' % escape(q))


class Google(BaseHTTPRequestHandler):
    def enviar(self, cuerpo, tipo="text/html; charset=utf-8"):
        datos = cuerpo.encode()
        self.send_response(200)
        self.send_header("Content-Type", tipo)
        self.send_header("Content-Length", str(len(datos)))
        self.end_headers()
        self.wfile.write(datos)

    def do_GET(self):
        partes = urlsplit(self.path)
        args = {k: v[0] for k, v in parse_qs(partes.query).items()}
        q, n = escape(args.get("q", "")), args.get("n")
        cq = quote_plus(args.get("q", ""))
        if partes.path == "/":
            self.enviar("<title>Google</title>" + formulario())
        elif partes.path == "/search" and "btnI" in args:
            self.send_response(302)
            self.send_header("Location", "/resultado?q=%s&n=1" % cq)
            self.end_headers()
        elif partes.path == "/search" and args.get("tbm") == "isch":
            imagenes = "".join('<div class="bRMDJf islir"><img src="/imagen?q=%s&n=%d" width="100" height="100"'
                               ' onclick="ver(this.src)"></div>' % (cq, i) for i in range(1, 6))
            self.enviar('<title>%s - Imágenes</title>%s<div id="Sva75c" style="display:none">'
                        '<div class="dFMRD"><div><a>Ver imagen</a></div></div></div><script>function ver(src) {'
                        " document.querySelector('.dFMRD a').href = src + '&tamano=completo';"
                        " document.getElementById('Sva75c').style.display = 'block'; }</script>" % (q, imagenes))
        elif partes.path == "/search":
            inicio = int(args.get("start", 0))
            resultados = "".join('<p><a href="/resultado?q=%s&n=%d">%s - resultado %d</a></p>' % (cq, i, q, i)
                                 for i in range(inicio + 1, inicio + 11))
            self.enviar('<title>%s - Buscar con Google</title>%s<a href="/search?q=%s&tbm=isch">Imágenes</a>%s'
                        '<a id="pnnext" href="/search?q=%s&start=%d">Siguiente</a>'
                        % (q, formulario(args["q"]), cq, resultados, cq, inicio + 10))
        elif partes.path == "/resultado":
            self.enviar("<title>%s - resultado %s</title><h1>%s: resultado número %s</h1>" % (q, n, q, n))
        elif partes.path == "/imagen":
            lado = 800 if args.get("tamano") == "completo" else 100
            self.enviar('<svg xmlns="http://www.w3.org/2000/svg" width="%d" height="%d"><title>%s %s</title></svg>'
                        % (lado, lado, q, n), "image/svg+xml")
        else:
            self.send_error(404)


ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Google).serve_forever()
