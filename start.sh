#!/bin/bash
# Builds, creates the database from the schema and the sample rows, and starts on 127.0.0.1 the
# calculation server stand-in, fastcgi-mono-server4 with the web service and nginx in front of it.
# Ctrl-C stops them all.
set -e
cd "$(dirname "$0")"
WEB_PORT=${WEB_PORT:-8380}
FASTCGI_PORT=${FASTCGI_PORT:-9380}
RUN="$PWD/run"
DB=src/App_Data/SpreadsheetWebIO.db

dotnet build stubs/CalculationServer -nologo -v q
rm -f "$DB"
sqlite3 "$DB" < src/App_Data/Schema.sql
sqlite3 "$DB" < src/App_Data/SampleData.sql

mkdir -p "$RUN"
cat > "$RUN/nginx.conf" <<CONF
daemon off;
pid $RUN/nginx.pid;
events {}
http {
    access_log off;
    client_body_temp_path $RUN/body;
    fastcgi_temp_path $RUN/fastcgi;
    proxy_temp_path $RUN/proxy;
    uwsgi_temp_path $RUN/uwsgi;
    scgi_temp_path $RUN/scgi;
    server {
        listen 127.0.0.1:$WEB_PORT;
        root $PWD/src;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
        }
    }
}
CONF

trap 'kill $(jobs -p) 2>/dev/null; wait' EXIT
trap 'exit 0' INT TERM
mono stubs/CalculationServer/bin/CalculationServer.exe &
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:$FASTCGI_PORT &
nginx -p "$RUN" -e stderr -c "$RUN/nginx.conf" &
echo "CalculationService: http://127.0.0.1:$WEB_PORT/CalculationService.asmx"
wait
