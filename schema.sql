-- The tables a school's screens read, for one table prefix (<school>_<user>) and one year:
-- psql -v prefix=s01_demo -v year=2011 -f schema.sql    (stubs/db.sh does this)
\set config :prefix '_config'
\set mw :prefix '_mw_' :year
\set student :prefix '_student_' :year
create table if not exists :config (item1 varchar(50) not null,item2 varchar(50) not null,yyear varchar(10) not null,item3 varchar(1000));
-- ymd is 'yyyy-MM-dd' text; mplan's first four characters flag breakfast, lunch, dinner, snack
create table if not exists :mw (id1 varchar(20),id2 char(10) not null,name varchar(20) not null,ymd char(10) not null,mplan varchar(10) not null,note varchar(100),part1 varchar(2),part2 varchar(2),part3 varchar(3));
-- as FStudent1 creates last year's table
create table if not exists :student (id1 varchar(20) not null,id2 char(10) not null,name varchar(20) not null,part1 nchar(2) not null,part2 nchar(2) not null,part3 nchar(3) not null,image varchar(40),tel1 varchar(20),tel2 varchar(20),mobile varchar(20),mail varchar(20),pwd1 varchar(20),pwd2 varchar(20),part4 char(1) default '',memo1 char(1) default '');
