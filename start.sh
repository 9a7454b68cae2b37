#!/bin/bash
# 启动ElvoLix：MariaDB、数据库表、编译、开通服务替身（127.0.0.1:8081）与网站（127.0.0.1:8080）。
# 已在运行的部分不会重复启动。
set -e
cd "$(dirname "$0")"
ROOT="$(pwd)"
RUN=/tmp/elvolix
mkdir -p $RUN

mysqladmin ping >/dev/null 2>&1 || service mariadb start >/dev/null
mysql < src/WebSite/App_Data/ElvoLix.sql
dotnet build src/ElvoLix.csproj -nologo -v q

# 每个应用一个fastcgi-mono-server4，nginx把两个端口转给它们
start_fastcgi() { # 应用目录 fastcgi端口
    if ! pgrep -f "socket=tcp:127.0.0.1:$2" >/dev/null; then
        setsid nohup fastcgi-mono-server4 /applications=/:"$1" /socket=tcp:127.0.0.1:$2 >$RUN/fastcgi-$2.log 2>&1 </dev/null &
    fi
}
start_fastcgi "$ROOT/src/WebSite" 9000
start_fastcgi "$ROOT/stubs/CompanyService" 9001

cat > $RUN/nginx.conf <<CONF
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events {}
http {
    access_log off;
    include /etc/nginx/fastcgi_params;
    fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    fastcgi_param PATH_INFO "";
    server {
        listen 127.0.0.1:8080; root $ROOT/src/WebSite;
        location = / { return 302 /CompanyManage2.aspx; }
        location / { fastcgi_pass 127.0.0.1:9000; }
    }
    server { listen 127.0.0.1:8081; root $ROOT/stubs/CompanyService; location / { fastcgi_pass 127.0.0.1:9001; } }
}
CONF
if [ -f $RUN/nginx.pid ] && kill -0 "$(cat $RUN/nginx.pid)" 2>/dev/null; then
    nginx -c $RUN/nginx.conf -s reload
else
    nginx -c $RUN/nginx.conf
fi

# 等待两个应用编译完成并应答
for url in http://127.0.0.1:8081/CompanyService.asmx http://127.0.0.1:8080/Login.aspx; do
    for i in $(seq 120); do
        [ "$(curl -s -o /dev/null -w '%{http_code}' $url)" = 200 ] && break
        sleep 1
    done
done
echo "ElvoLix: http://127.0.0.1:8080/Login.aspx"
