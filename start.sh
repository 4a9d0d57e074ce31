#!/usr/bin/env bash
# Installs what is missing, builds, creates the database from src/Billing.sql when it is absent, and serves
# the applet on http://127.0.0.1:${PORT:-8080}/ (mono-fastcgi-server4 behind nginx) until stopped;
# --no-serve stops after the build.
set -e
cd "$(dirname "$0")"
missing=$(for p in mono-complete mono-fastcgi-server4 nginx-light sqlite3; do dpkg -s $p >/dev/null 2>&1 || echo $p; done)
if [ -n "$missing" ]; then apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $missing; fi
dotnet build src -nologo -v q
[ -f src/App_Data/billing.db ] || { mkdir -p src/App_Data; sqlite3 src/App_Data/billing.db < src/Billing.sql; }
mkdir -p run
[ "$1" != --no-serve ] || exit 0
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-$((PORT + 1))}
cat > run/nginx.conf <<CONF
daemon off;
pid $PWD/run/nginx.pid;
error_log $PWD/run/nginx.log;
events {}
http {
	access_log off;
	client_body_temp_path $PWD/run; fastcgi_temp_path $PWD/run; proxy_temp_path $PWD/run;
	uwsgi_temp_path $PWD/run; scgi_temp_path $PWD/run;
	server {
		listen 127.0.0.1:$PORT;
		root $PWD/src;
		location / {
			fastcgi_pass 127.0.0.1:$FCGI_PORT;
			include /etc/nginx/fastcgi_params;
			fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
			fastcgi_param PATH_INFO "";
		}
	}
}
CONF
trap 'kill $(jobs -p) 2>/dev/null' EXIT INT TERM
fastcgi-mono-server4 /applications=/:$PWD/src/ /socket=tcp:127.0.0.1:$FCGI_PORT > run/fastcgi.log 2>&1 &
nginx -c $PWD/run/nginx.conf -p $PWD/run &
echo "Serving http://127.0.0.1:$PORT/ManageEntitlementType.aspx?user=admin"
wait
